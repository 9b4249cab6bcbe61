/*
 * Switches the game scene between its child screens by activating only the one named after the
 * chosen UIType, and draws their contents. OnGUI draws the pause button itself, while the
 * MenuScreens on the Pause and DeathScreen children call back into DisplayPause and
 * DisplayDeathScreen. Start and SetUiType therefore need children named exactly after each UIType
 * member.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows the game scene's child screen of the current type: "InGame" (the HUD and its pause
/// button), "Pause" (Resume, Restart, Menu) or "DeathScreen" (the score, Restart, Menu).
/// </summary>
public class UIController : MonoBehaviour
{
    public enum UIType
    {
        InGame,
        Pause,
        DeathScreen
    }

    public static UIController Instance { get; private set; }

    public GUISkin menuSkin;
    public Font deathScreenScoreFont;
    public Font deathScreenTextFont;
    public Rect pauseButtonRect;
    public Rect scoreRect;
    /// <summary>
    /// The first of a screen's buttons; the others follow buttonsPaddingY below it.
    /// </summary>
    public Rect buttonsRect;
    public float buttonsPaddingY;

    public UIType CurrentType { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        transform.FindChild("Pause").GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayPause;
        transform.FindChild("DeathScreen").GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayDeathScreen;
    }

    public void SetUiType(UIType type)
    {
        CurrentType = type;

        // Each type shows the child of the same name.
        foreach (UIType each in Enum.GetValues(typeof(UIType)))
        {
            transform.FindChild(each.ToString()).gameObject.SetActive(each == type);
        }
    }

    private void OnGUI()
    {
        // The pause button is hidden while paused, even when CurrentType still reads InGame.
        if (CurrentType != UIType.InGame || GameController.IsPaused)
        {
            return;
        }

        GUI.skin = menuSkin;

        if (AudioController.ButtonSound(Tools.ScaleRect(pauseButtonRect), "Pause", GUI.skin.button))
        {
            GameController.Pause();
        }
    }

    private bool DisplayButton(int row, string text)
    {
        GUI.skin = menuSkin;

        // Row n sits n times buttonsPaddingY design pixels below buttonsRect.y before scaling, and
        // is centred horizontally. For example, y 300 with padding 120 puts row 2 at 540, which
        // becomes 270 on a 480-high screen.
        return AudioController.ButtonSound(Tools.ScaledRect(buttonsRect.x, buttonsRect.y + row * buttonsPaddingY, buttonsRect.width, buttonsRect.height, true), text, GUI.skin.button);
    }

    private void DisplayPause(bool handleTap)
    {
        if (DisplayButton(0, "Resume"))
        {
            GameController.Resume();
        }

        if (DisplayButton(1, "Restart"))
        {
            GameController.Instance.Reset(1);
        }

        if (DisplayButton(2, "Menu"))
        {
            GameController.Instance.Reset(0);
        }
    }

    private void DisplayDeathScreen(bool handleTap)
    {
        // Both styles are rebuilt on each GUI call: the text font draws the yellow label and the
        // score font draws the white number.
        GUIStyle textStyle = new GUIStyle { font = deathScreenTextFont, fontSize = 40, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.yellow } };
        GUIStyle scoreStyle = new GUIStyle { font = deathScreenScoreFont, fontSize = 60, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };

        GUI.Label(Tools.ScaledRect(scoreRect.x, scoreRect.y, scoreRect.width, scoreRect.height, true), "Score", textStyle);
        // The number sits one scoreRect height below the label. N0 rounds the float score to a
        // whole number with group separators, so 1234.6 shows as 1,235.
        GUI.Label(Tools.ScaledRect(scoreRect.x, scoreRect.y + scoreRect.height, scoreRect.width, scoreRect.height, true), string.Format("{0:N0}", StatsController.Instance.Score), scoreStyle);

        // Rows start at 1, so row 0 stays empty where the pause screen puts Resume.
        if (DisplayButton(1, "Restart"))
        {
            GameController.Instance.Reset(1);
        }

        if (DisplayButton(2, "Menu"))
        {
            GameController.Instance.Reset(0);
        }
    }
}
