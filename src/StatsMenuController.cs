/*
 * Builds the stats list whenever the MenuScreen on this GameObject raises its non-scroll-view GUI
 * event. Each value is read from PlayerPrefs through StatsController at that moment, so the screen
 * shows the stored numbers as they now stand. OnGUI separately draws the Back button, which
 * returns to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the stats screen: best score, coins and games played from StatsController, and Back.
/// </summary>
public class StatsMenuController : MonoBehaviour
{
    public GUISkin menuSkin;
    public Rect statsRect;
    public Vector2 statsPadding;
    public Rect buttonBackRect;

    private void Start()
    {
        GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayStats;
    }

    private void DisplayStats(bool handleTap)
    {
        var stats = new Dictionary<string, string>();
        // N0 groups the digits and drops decimals, so 12345 shows as 12,345 under an English
        // culture.
        stats.Add("Best Score", string.Format("{0:N0}", StatsController.Instance.BestScore));
        stats.Add("Coins", string.Format("{0:N0}", StatsController.Instance.TotalBottles));
        stats.Add("Games Played", string.Format("{0:N0}", StatsController.Instance.GamesPlayed));

        // The header's font serves both the labels and the values.
        Font font = GetComponent<MenuScreen>().header.font;
        MenuScreen.DisplayListPair(stats, menuSkin, font, font, statsRect, statsPadding);
    }

    private void OnGUI()
    {
        GUI.skin = menuSkin;

        if (AudioController.ButtonSound(Tools.ScaledRect(buttonBackRect.x, buttonBackRect.y, buttonBackRect.width, buttonBackRect.height, false), "Back", GUI.skin.customStyles[7]))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
    }
}
