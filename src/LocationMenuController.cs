/*
 * Draws a vertical list of location buttons inside the MenuScreen's non-scroll GUI pass, overlays
 * a lock on locked entries, and draws a back button in OnGUI. Tapping an unlocked entry writes its
 * game mode to PlayerPrefs, switches the menu to the main menu and starts loading scene index 2
 * asynchronously. Move animates a horizontal offset with a MotionsCollection and updates
 * currentLocation and startPosition when the motion ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationMenuController : MonoBehaviour
{
    public List<Texture2D> locationsTextures;
    public Vector2 locationsSize;
    public Rect locationsPadding;
    public Vector2 startPosition;
    public Texture2D lockTexture;
    public Rect lockedRect;
    public GUISkin menuSkin;
    public Rect buttonBackRect;
    public Font buttonNameFont;
    public GUISkin noBordersSkin;

    public Texture2D buttonBackground;

    private int currentLocation;
    private bool moving;
    private MotionsCollection movingMotion;
    private Vector2 stPos;
    private const float LocationsListMovingTime = 0.2f;
    
    private void Start()
    {
        currentLocation = 0;
        moving = false;
        stPos = startPosition;
        GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayLocations;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Only index 1 can be locked. It stays locked while the "SurvivalModeIsBought" key is 0 or
    /// absent, since the default is 0.
    /// </summary>
    private static bool GetLocked(int index)
    {
        switch (index)
        {
            case 1:
                return PlayerPrefs.GetInt("SurvivalModeIsBought", 0) == 0;
        }
        return false;
    }

    /// <summary>
    /// Any index other than 0 or 1 returns without changing the mode or loading a scene.
    /// </summary>
    private static void RunLocation(int index)
    {
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("GameMode", (int)GameController.GameMode.Normal);
                break;
            case 1:
                PlayerPrefs.SetInt("GameMode", (int)GameController.GameMode.Survival);
                break;
            default:
                return;
        }

        SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        Application.LoadLevelAsync(2);
    }

    private void DisplayLocations(bool handleTap)
    {
        GUI.skin = noBordersSkin;
        // Entry i moves by (i + 1) paddings plus i sizes. For example, startPosition (10, 20),
        // locationsPadding x 5, y 8 and height 4, and a size y of 100 give (15, 28) for i = 0 and
        // (20, 140) for i = 1.
        for (var i = 0; i != locationsTextures.Count; i++)
        {
            var pos = Tools.ScaledRect(
                startPosition.x + (i + 1)*locationsPadding.x,
                startPosition.y + (i + 1)*locationsPadding.y + i*locationsPadding.height + i*locationsSize.y,
                locationsSize.x,
                locationsSize.y,
                true);
            GUI.BeginGroup(pos);
            // A tap counts only when handleTap is true and InputController has not already handled
            // the touch. The button sound plays even for a locked entry.
            if (GUI.Button(new Rect(0, 0, pos.width, pos.height), locationsTextures[i]) && handleTap &&
                !InputController.Instance.IsTouchHandled)
            {
                AudioController.PlayButtonSound();
                if (!GetLocked(i))
                    RunLocation(i);
            }
            if (GetLocked(i))
            {
                // lockedRect is relative to the entry's group, so the lock sits at the same spot
                // on every locked entry.
                GUI.DrawTexture(Tools.ScaleRect(lockedRect), lockTexture);
            }
            GUI.EndGroup();
        }
    }

    private void OnGUI()
    {
        GUI.skin = menuSkin;

        if (AudioController.ButtonSound(Tools.ScaledRect(buttonBackRect.x, buttonBackRect.y, buttonBackRect.width, buttonBackRect.height, false), "Back", GUI.skin.customStyles[7]))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
    }

    private void Move(bool next)
    {
        if (moving)
            return;
        var destX = stPos.x + (locationsSize.x + locationsPadding.x + locationsPadding.width) * (currentLocation + (next ? 1 : -1)) * -1;
        movingMotion = new MotionsCollection();
        movingMotion.AddMotion(
            Motion.AddMotion(
                gameObject,
                Motion.MotionType.Abstract,
                Motion.BehaviourType.FromTo,
                Motion.FunctionType.SquareRoot,
                LocationsListMovingTime,
                0,
                new Vector3(startPosition.x, 0, 0),
                new Vector3(destX, 0, 0)));
        moving = true;
        movingMotion.OnMotionsEnd += delegate
        {
            moving = false;
            currentLocation += next ? 1 : -1;
            startPosition = new Vector2(destX, startPosition.y);
        };
    }

    private void Next()
    {
        if (currentLocation == locationsTextures.Count - 1)
            return;
        Move(true);
    }

    private void Previous()
    {
        if (currentLocation == 0)
            return;
        Move(false);
    }
}
