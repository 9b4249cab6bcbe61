/*
 * Drives the menu scene through the Play and Player helpers and checks the current screen type,
 * drawn controls, log lines, saved prefs and the coin total. Most tests begin with Play.Launch,
 * which resets the player and reloads scene 0 before any taps. Row checks pair a label's rect with
 * a control whose vertical span overlaps the label or starts less than 40 units below it. The last
 * two tests build a bare list of MenuListButton subclasses, so the list helpers run without any
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using UIType = SelectModeSceneController.UIType;

public class MenuTests
{
    /// <summary>
    /// True when any control with exactly this text overlaps the label's band, stretched 40 units
    /// below its bottom. For example, a label spanning y 100 to 130 accepts a control spanning 150
    /// to 170, but not one starting at 170. RectOf throws if the label is not drawn.
    /// </summary>
    private static bool InRow(string label, string text)
    {
        Rect row = Play.RectOf(label);
        return Player.Controls.Any(c => c.Text == text && c.Rect.yMax > row.yMin && c.Rect.yMin < row.yMax + 40);
    }

    /// <summary>
    /// Presses the centre of the first control whose text or image matches, so the tap hits
    /// whatever is drawn at that point rather than a named control.
    /// </summary>
    private static void TapLabel(string label)
    {
        Rect rect = Play.RectOf(label);
        Player.Press(new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2));
    }

    /// <summary>
    /// Raises billing's success event, which no stand-in code does: paying happens in tests only.
    /// </summary>
    private static void Pay(string productId)
    {
        // Reads the private static event field by reflection; invoking the cast delegate throws a
        // NullReferenceException if nothing is subscribed.
        var handler = (Action<GooglePurchase>)typeof(GoogleIABManager)
            .GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        handler(new GooglePurchase { productId = productId });
        // Advances one frame so the caller's checks see what the handler caused.
        Player.Frame();
    }

    [Fact]
    public void MainMenuOpensEachScreenAndTheStoreOnPlayOnceAfterTheBackground()
    {
        Play.Launch();
        var buttons = new[] { "Play", "Upgrades", "Stats", "Options" };
        var screens = new[] { UIType.LocationMenu, UIType.StoreMenu, UIType.StatsMenu, UIType.OptionsMenu };
        // Button i must open screen i, and Back must return to the main menu before the next
        // button is tried.
        for (int i = 0; i != buttons.Length; i++)
        {
            Play.Tap(buttons[i]);
            Assert.Equal(screens[i], Play.Screen);
            Play.Tap("Back");
            Assert.Equal(UIType.MainMenu, Play.Screen);
        }

        // Sound lines are counted before and after Achievements, so the button must open its URL
        // without logging any sound.
        int sounds = Player.Log.Count(line => line.StartsWith("Sound:"));
        Play.Tap("Achievements");
        Assert.True(Play.Logged("OpenURL: http://bit.ly/bruceandroid"));
        Assert.Equal(sounds, Player.Log.Count(line => line.StartsWith("Sound:")));

        // After the app is backgrounded, the first Play shows storeMenuOnPlay. The Play after Back
        // goes straight to the locations.
        Player.Background();
        Play.Tap("Play");
        Assert.Equal(UIType.storeMenuOnPlay, Play.Screen);
        Play.Tap("Back");
        Play.Tap("Play");
        Assert.Equal(UIType.LocationMenu, Play.Screen);
    }

    [Fact]
    public void SurvivalIsLockedUntilBoughtAndEachLocationStartsItsMode()
    {
        Play.Launch();
        Play.Tap("Play");
        Assert.True(Play.Drawn("Lock"));
        // A locked location must neither start a level load nor leave the location screen.
        Play.Tap("SurvivalLocation");
        Assert.False(Application.isLoadingLevel);
        Assert.Equal(UIType.LocationMenu, Play.Screen);

        // A swipe across a location is no tap.
        Rect normal = Play.RectOf("NormalLocation");
        Player.Drag(new Vector2(normal.x + 50, normal.y + 100), new Vector2(normal.x + 350, normal.y + 100));
        Assert.False(Application.isLoadingLevel);

        Play.Tap("NormalLocation");
        // While the level loads, the loading text is the only control drawn.
        Assert.Equal(new[] { "Loading..." }, Player.Controls.Select(c => c.Text));
        Player.Frame();
        Assert.Equal(GameController.GameMode.Normal, GameController.Instance.Mode);

        // Reloading scene 0 returns to the menu for the purchase half of the test.
        Player.Load(0);
        Player.Frame();
        // Starting from zero, the total is zero after the buy, which shows the survival unlock
        // costs exactly 50000.
        StatsController.Instance.BuyBottleOnStore(50000);
        Play.Tap("Upgrades");
        // Two long upward drags scroll the store list down to the Survival Mode row.
        Player.Drag(new Vector2(320, 800), new Vector2(320, 100));
        Player.Drag(new Vector2(320, 800), new Vector2(320, 100));
        Play.TapInRow("Survival Mode", "Buy");
        Assert.Equal(0, StatsController.Instance.TotalBottles);
        Play.Tap("Back");
        Play.Tap("Play");
        Assert.False(Play.Drawn("Lock"));
        Play.Tap("SurvivalLocation");
        Player.Frame();
        Assert.Equal(GameController.GameMode.Survival, GameController.Instance.Mode);
    }

    [Fact]
    public void PowerUpsTakeTheirPricesUpToLevelFiveAndPersist()
    {
        Play.Launch();
        Play.Tap("Upgrades");
        Play.TapInRow("Magnet", "Buy");
        Assert.True(Play.Drawn("Sorry, you have too few gems to purchase the item."));
        // Magnet's level is saved under this key and stays 0 when the purchase is refused.
        Assert.Equal(0, PlayerPrefs.GetInt("GoldenStaffLevel"));
        Play.Tap("Ok");
        Assert.False(Play.Drawn("Sorry, you have too few gems to purchase the item."));

        // The five Magnet levels cost 1000, 3000, 8000, 10000 and 15000. The 38000 granted drops
        // to 37000, 34000, 26000, 16000 and then 1000, and that last 1000 pays for Sprint's first
        // level.
        StatsController.Instance.BuyBottleOnStore(1000 + 3000 + 8000 + 10000 + 15000 + 1000);
        foreach (int left in new[] { 37000, 34000, 26000, 16000, 1000 })
        {
            Play.TapInRow("Magnet", "Buy");
            Assert.Equal(left, StatsController.Instance.TotalBottles);
        }
        // After level five the row reads Bought, and the full-upgrade id is logged.
        Assert.True(InRow("Magnet", "Bought"));
        Assert.True(Play.Logged("in.ellavel.gangnamrun.fullyupgrademagnet"));
        Play.TapInRow("Sprint", "Buy");

        // Reloading the menu shows that the Magnet level, and Sprint's level 1 under
        // WormHoleLevel, persist, with Sprint's next price at 3000.
        Player.Load(0);
        Player.Frame();
        Play.Tap("Upgrades");
        Assert.True(InRow("Magnet", "Bought"));
        Assert.True(InRow("Sprint", string.Format("{0:N0}", 3000)));
        Assert.Equal(1, PlayerPrefs.GetInt("WormHoleLevel"));
    }

    [Fact]
    public void BoughtRunnerIsActiveAndTheTappedOneRunsTheNextGame()
    {
        Play.Launch();
        StatsController.Instance.BuyBottleOnStore(25000);
        Play.Tap("Upgrades");
        Player.Drag(new Vector2(320, 700), new Vector2(320, 300));
        // The Buy rect below the runner's label is kept before buying, so the same spot can be
        // pressed again once it shows a status.
        Rect buy = Player.Controls.First(c => c.Text == "Buy" && c.Rect.y > Play.RectOf("Bruce Casual").y).Rect;
        Play.TapInRow("Bruce Casual", "Buy");
        // The bought runner becomes Active, and the other runner row, already owned, shows Bought.
        Assert.True(InRow("Bruce Casual", "Active"));
        Assert.True(InRow("Bruce Sporty", "Bought"));
        Assert.True(Play.Logged("in.ellavel.gangnamrun.unlockhoverboard"));

        // A bought runner is not sold again.
        StatsController.Instance.BuyBottleOnStore(25000);
        // Pressing where Buy was must not charge again, so the fresh 25000 stays whole.
        Player.Press(new Vector2(buy.x + buy.width / 2, buy.y + buy.height / 2));
        Assert.Equal(25000, StatsController.Instance.TotalBottles);

        // Tapping a bought runner's label makes it Active, and tapping back restores the first
        // choice.
        TapLabel("Bruce Sporty");
        Assert.True(InRow("Bruce Sporty", "Active"));
        TapLabel("Bruce Casual");
        Assert.True(InRow("Bruce Casual", "Active"));

        // A run with all items must attach exactly one hover board clone under the character's
        // holder.
        Play.StartRun(GameController.GameMode.Normal, 0);
        Transform holder = PersonController.Instance.Character.FindChild("Holder");
        Assert.Equal(new[] { "HoverBoard(Clone)" }, holder.Cast<Transform>().Select(child => child.name));
    }

    [Fact]
    public void StoreBannerFailsUnpaidAndBuyCoinsOpensTheCoinsMenu()
    {
        Play.Launch();
        Play.Tap("Upgrades");
        // With no payment event the banner purchase fails, leaving no coins and no pro upgrade.
        Play.Tap("UpgradeBanner");
        Assert.True(Play.Drawn("The purchase failed."));
        Assert.Equal(0, StatsController.Instance.TotalBottles);
        Assert.False(StatsController.Instance.IsGameUpgradedToProVersion);
        Play.Tap("Ok");

        // Back from the coins menu returns to the store, and Back again returns to the main menu.
        Play.Tap("Buy Coins");
        Assert.Equal(UIType.BottlesMenu, Play.Screen);
        Play.Tap("Back");
        Assert.Equal(UIType.StoreMenu, Play.Screen);
        Play.Tap("Back");
        Assert.Equal(UIType.MainMenu, Play.Screen);
    }

    [Fact]
    public void StoreOnPlaySellsTheSameItemsAndItsBannerGoesOnToTheLocations()
    {
        Play.Launch();
        StatsController.Instance.BuyBottleOnStore(1000);
        Player.Background();
        Play.Tap("Play");
        // The store shown on Play sells Magnet level 1 at the same 1000 price and saves it under
        // the same key.
        Play.TapInRow("Magnet", "Buy");
        Assert.Equal(1, PlayerPrefs.GetInt("GoldenStaffLevel"));
        Assert.Equal(0, StatsController.Instance.TotalBottles);
        // This banner skips ahead to the location screen instead of back to the main menu.
        Play.Tap("PlayBanner");
        Assert.Equal(UIType.LocationMenu, Play.Screen);
    }

    [Fact]
    public void CoinsMenuPurchaseFailsUnpaidAndAddsCoinsWhenPaid()
    {
        Play.Launch();
        Play.Tap("Upgrades");
        Play.Tap("Buy Coins");
        // The first purchase fails because no payment event has been raised. Raising one for the
        // product id then shows success and adds 300000 coins to zero.
        Play.Tap("CoinsRow");
        Assert.True(Play.Drawn("The purchase failed."));
        Assert.Equal(0, StatsController.Instance.TotalBottles);
        Play.Tap("Ok");

        Pay("android.test.purchased");
        Assert.True(Play.Drawn("The purchase was done successfully."));
        Assert.Equal(300000, StatsController.Instance.TotalBottles);
        Play.Tap("Ok");
        Play.Tap("Back");
        Assert.Equal(UIType.StoreMenu, Play.Screen);
    }

    [Fact]
    public void StatsScreenShowsTheBestScoreCoinsAndGamesPlayed()
    {
        Play.Launch();
        // Two games are reported: the best score keeps 1234 over 12, coins of 56 and 0 still show
        // 56, and the game count is 2.
        StatsController.Instance.Score = 1234;
        StatsController.Instance.BottlesCount = 56;
        StatsController.Instance.ReportGameOver();
        StatsController.Instance.Score = 12;
        StatsController.Instance.BottlesCount = 0;
        StatsController.Instance.ReportGameOver();

        Play.Tap("Stats");
        // N0 formats with the current culture's group separator, for example 1,234 under an
        // English culture.
        Assert.True(InRow("Best Score", string.Format("{0:N0}", 1234)));
        Assert.True(InRow("Coins", "56"));
        Assert.True(InRow("Games Played", "2"));
        Play.Tap("Back");
        Assert.Equal(UIType.MainMenu, Play.Screen);
    }

    [Fact]
    public void OptionsSwitchTheCameraViewThatTheNextRunUses()
    {
        Play.Launch();
        Play.Tap("Options");
        // The button's label flips to the other view. The game scene loaded next must then use the
        // person camera as the active camera.
        Play.Tap("Camera: Third Person");
        Assert.True(Play.Drawn("Camera: First Person"));
        Play.Tap("Back");
        Assert.Equal(UIType.MainMenu, Play.Screen);

        Player.Load(2);
        Player.Frame();
        Assert.Same(PersonController.Instance.personCamera, GameController.ActiveCamera);
    }

    [Fact]
    public void CloudsDriftOnWallClockTimeAndWrapToTheLeft()
    {
        Play.Launch();
        MenuScreen.MenuCloud cloud = SelectModeSceneController.Instance.mainMenu.clouds[0];
        float x = cloud.pos.x;
        // Waiting 0.3 s must move the cloud right.
        Player.Wait(0.3f);
        Assert.True(cloud.pos.x > x);

        // A cloud placed at x 1.19 must wrap to a negative x and take back its starting y instead
        // of 0.1.
        cloud.pos = new Vector2(1.19f, 0.1f);
        Player.Wait(0.3f);
        Assert.True(cloud.pos.x < 0);
        Assert.Equal(cloud.startingPos.y, cloud.pos.y);
    }

    [Fact]
    public void StoreListScrollsByTouchAndTakesTapsOnlyWithoutADialogOrALongDrag()
    {
        Play.Launch();
        Play.Tap("Upgrades");
        Rect magnet = Play.RectOf("Magnet");
        var row = new Vector2(magnet.x, magnet.y + 100);
        // A 400-unit horizontal drag from a row opens no description, but a plain press at the
        // same point does.
        Player.Drag(row, row + new Vector2(400, 0));
        Assert.False(Play.Drawn("Increase the duration of the Magnet"));
        Player.Press(row);
        Assert.True(Play.Drawn("Increase the duration of the Magnet"));

        // Without coins, Buy opens the too-few-gems dialog. While the dialog is up, tapping a
        // label shows no description, and Ok closes it.
        Play.TapInRow("Sprint", "Buy");
        TapLabel("Sprint");
        Assert.False(Play.Drawn("Increase the duration of the Sprint"));
        Play.Tap("Ok");
        Assert.False(Play.Drawn("Sorry, you have too few gems to purchase the item."));

        // The arrow shows at the top of the list. Dragging up 200 moves Shield by 200, checked to
        // one decimal place, and hides the arrow. The S key shows it again and H hides it.
        Assert.True(Play.Drawn("menuStoreArrow"));
        float y = Play.RectOf("Shield").y;
        Player.Drag(new Vector2(320, 600), new Vector2(320, 400));
        Assert.Equal(y - 200, Play.RectOf("Shield").y, 1);
        Assert.False(Play.Drawn("menuStoreArrow"));
        Player.Key(KeyCode.S);
        Assert.True(Play.Drawn("menuStoreArrow"));
        Player.Key(KeyCode.H);
        Assert.False(Play.Drawn("menuStoreArrow"));
    }

    [Theory]
    [InlineData(480, "iPhone_3gs")]
    [InlineData(960, "iPhone_4")]
    [InlineData(2048, "iPad")]
    public void FontsComeFromTheFolderForTheScreenHeight(int height, string folder)
    {
        // The launch height picks the font folder: 480 picks iPhone_3gs, 960 picks iPhone_4 and
        // 2048 picks iPad. Same requires the very asset that Resources.Load returns.
        Play.Launch(height);
        Assert.Same(Resources.Load(folder + "/MAGNUM"), SelectModeSceneController.Instance.mainMenu.header.font);
        Assert.Same(Resources.Load(folder + "/arial-price"), SelectModeSceneController.Instance.storeMenu.GetComponent<StoreMenuController>().descriptionFont);

        Player.Load(2);
        Player.Frame();
        // The in-game multiplier text in scene 2 must take its font from the same folder.
        Assert.Same(Resources.Load(folder + "/BADABB__"), UIController.Instance.transform.FindChild("InGame").FindChild("MultiplierText").GetComponent<GUIText>().font);
    }

    [Fact]
    public void MainMenuSignsInAndLoadsScoresOnIPhoneOnly()
    {
        // Only the iPhone launch logs authentication and score loading; the later default Android
        // launch logs no line containing Authentication.
        Play.Launch(platform: RuntimePlatform.IPhonePlayer);
        Assert.True(Play.Logged("Authentication successful"));
        Assert.True(Play.Logged("load scores"));

        Play.Launch();
        Assert.False(Play.Logged("Authentication"));
    }

    /// <summary>
    /// Sets Id, IsBought and the shared list each button belongs to, and draws nothing, so the list
    /// helpers run alone.
    /// </summary>
    private class ListButton : MenuListButton
    {
        public ListButton(string id, bool isBought, List<MenuListButton> buttons)
        {
            Id = id;
            IsBought = isBought;
            Buttons = buttons;
        }

        public override void DisplayButton(float padding, bool handleTap)
        {
        }
    }

    [Fact]
    public void ListHelpersFindButtonsInTheOrderAskedAndThrowOnUnknownIds()
    {
        var buttons = new List<MenuListButton>();
        buttons.Add(new ListButton("a", true, buttons));
        buttons.Add(new ListButton("b", false, buttons));
        MenuListButton list = buttons[0];

        // Ids come back in request order with repeats kept. The non-bought query drops the bought
        // one, and an unknown id throws InvalidOperationException.
        Assert.Equal(new[] { "b", "a", "b" }, list.GetButtonsById(new List<string> { "b", "a", "b" }).Select(b => b.Id));
        Assert.Equal(new[] { "b" }, list.GetNonBoughtButtonsById(new List<string> { "a", "b" }).Select(b => b.Id));
        Assert.Throws<InvalidOperationException>(() => list.GetButtonsById(new List<string> { "c" }));
    }

    [Fact]
    public void ListHelpersCheckOnlyNonBoughtButtonsAndSelectOnlyBoughtOnes()
    {
        var buttons = new List<MenuListButton>();
        buttons.Add(new ListButton("bought", true, buttons));
        buttons.Add(new ListButton("new", false, buttons));
        MenuListButton list = buttons[0];

        // SetChecked ignores bought buttons and toggles a non-bought one on and off. UncheckAll
        // clears what is left.
        list.SetChecked(buttons[0]);
        list.SetChecked(buttons[1]);
        Assert.Equal(new[] { false, true }, buttons.Select(b => b.IsChecked));
        list.SetChecked(buttons[1]);
        Assert.False(buttons[1].IsChecked);
        list.SetChecked(buttons[1]);
        list.UncheckAll();
        Assert.False(buttons[1].IsChecked);

        // SetSelected selects a bought button, but called on a non-bought one it clears that
        // button and leaves the bought one selected. UnselectAll then clears both.
        list.SetSelected(buttons[0]);
        buttons[1].IsSelected = true;
        list.SetSelected(buttons[1]);
        Assert.Equal(new[] { true, false }, buttons.Select(b => b.IsSelected));
        list.UnselectAll();
        Assert.False(buttons[0].IsSelected);
    }
}
