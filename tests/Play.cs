using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start program does and plays it through the stand-in's player calls.
/// </summary>
public static class Play
{
    public static void Launch(int height = 960, RuntimePlatform platform = RuntimePlatform.Android)
    {
        // A run left paused by an earlier test would keep the static pause flag.
        if (GameController.IsPaused)
        {
            GameController.Instance.Reset(-1);
        }

        GameController.countAd = 0;
        Player.Reset(640, height, platform, null);
        Scenes.Register();
        Player.Load(0);
        Player.Frame();
    }

    /// <summary>
    /// Loads the game scene in the given mode with the planned obstacles all hindrances (1) or all
    /// items (0), past the tutorial.
    /// </summary>
    public static void StartRun(GameController.GameMode mode, float hindranceChance)
    {
        PlayerPrefs.SetInt("GameMode", (int)mode);
        PlayerPrefs.SetInt("Tutorial", 0);
        Player.Load(2);
        Player.Frame();
        ObstaclesController.Instance.hindranceChance = hindranceChance;
        GameController.Instance.Reset(1);
        Player.Frame();
    }

    public static void Tap(string text)
    {
        Assert.True(Player.Click(text), "'" + text + "' is not drawn:\n" + Player.Report());
    }

    public static bool Drawn(string text)
    {
        return Player.Controls.Any(control => control.Text == text || control.Image == text);
    }

    public static Rect RectOf(string text)
    {
        return Player.Controls.First(control => control.Text == text || control.Image == text).Rect;
    }

    /// <summary>
    /// Presses the control of the given text that stands in the same row as the label.
    /// </summary>
    public static void TapInRow(string label, string text)
    {
        Rect row = RectOf(label);
        var control = Player.Controls.First(c => c.Text == text && c.Rect.yMax > row.yMin && c.Rect.yMin < row.yMax + 40);
        Player.Press(new Vector2(control.Rect.x + control.Rect.width / 2, control.Rect.y + control.Rect.height / 2));
    }

    public static void WaitUntil(Func<bool> condition, float seconds)
    {
        for (float waited = 0; !condition(); waited += 0.1f)
        {
            Assert.True(waited < seconds, "Condition not met within " + seconds + " s:\n" + Player.Report());
            Player.Wait(0.1f);
        }
    }

    public static bool Logged(string text)
    {
        return Player.Log.Any(line => line.Contains(text));
    }

    public static SelectModeSceneController.UIType Screen
    {
        get { return SelectModeSceneController.Instance.CurrentType; }
    }
}
