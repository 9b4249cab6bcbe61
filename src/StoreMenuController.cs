/*
 * Runs the in-menu store. It builds a fixed catalog of items (power-up upgrades, selectable
 * runners and one locked mode), draws them with Unity's immediate-mode GUI, spends in-game coins
 * on them, and offers one real-money purchase through GoogleIAB. Start builds the shared catalog
 * with StoreButton.InitButtons, gives every item the inspector-assigned skins, fonts and textures,
 * and routes each item's buy and select events back to this controller. MenuScreen calls
 * DisplayContent inside its scroll view, while OnGUI draws the fixed header. Item state is read
 * from PlayerPrefs when the catalog is built and written back under keys made from the item Id
 * plus a postfix, so InitButtons must run before any drawing or click handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreMenuController : MonoBehaviour
{
    /// <summary>
    /// Button Ids also serve as PlayerPrefs key prefixes. For example, GoldenStaff plus
    /// LevelPlayerPrefsPostfix gives "GoldenStaffLevel", which is the same literal that InitButtons
    /// reads back.
    /// </summary>
    public const string GoldenStaffButtonId = "GoldenStaff";
    public const string WormHoleButtonId = "WormHole";
    public const string WineBoosterButtonId = "WineBooster";
    public const string TigerClawButtonId = "TigerClaw";
    public const string TheFatDragonButtonId = "TheFatDragon";
    public const string HoverBoardButtonId = "HoverBoard";
    public const string StolenCapeButtonId = "StolenCape";
    public const string UFOFromPlutoButtonId = "UFOFromPluto";
    public const string SurvivalModeButtonId = "SurvivalMode";

    /// <summary>
    /// These postfixes are appended to a button Id to form its PlayerPrefs keys. The write paths in
    /// this class build keys this way, while InitButtons reads matching hard-coded strings, so
    /// renaming an Id or a postfix on only one side would lose saved progress.
    /// </summary>
    public const string LevelPlayerPrefsPostfix = "Level";
    public const string BottlesCountPlayerPrefsPostfix = "BottlesCount";
    public const string IsBoughtPlayerPrefsPostfix = "IsBought";
    /// <summary>
    /// Holds the chosen runner as the int value of PersonController.PlayerVehicle. Readers in
    /// InitButtons fall back to TheFatDragon when the key is absent.
    /// </summary>
    public const string PlayerVehicleKey = "PlayerVehicle";

    /// <summary>
    /// Start copies these inspector assets into every StoreButton. Reassigning a field here after
    /// Start does not change the references the buttons already hold.
    /// </summary>
    public GUISkin menuSkin;
    public GUISkin inGameSkin;
    public GUISkin optionsSkin;
    public Font bottlesFont;    
    public Font buttonNameFont;
    public Font descriptionFont;
    /// <summary>
    /// These header rects use unscaled layout units and pass through Tools.ScaleRect or
    /// Tools.ScaledRect before drawing in OnGUI.
    /// </summary>
    public Rect bottlesRect;
    public Rect bottlesIconRect;
    public Rect getBottlesButtonRect;
    public Rect backButtonRect;
    public Rect bannerRect;
    public Rect labelsRect;
    /// <summary>
    /// Row layouts for an item in its normal state and its checked (tapped) state. DisplayButton
    /// picks one of them on every GUI pass according to IsChecked.
    /// </summary>
    public StoreButtonInfo buttonsInfo;
    public StoreButtonInfo buttonsCheckedInfo;
    /// <summary>
    /// DisplayContent forwards these spacings to MenuScreen.DisplayButtonsSeries through a
    /// ButtonsSeriesInfo, where buttonsPadding becomes the height of a zero-origin Rect.
    /// </summary>
    public float labelsTopPadding;
    public float labelsBottomPadding;
    public float buttonsPadding;
    public Texture2D buttonBackground;
    public Texture2D iconBackground;
    public Texture2D bottleIcon;
    public Texture2D levelIconOn;
    public Texture2D levelIconOff;
    public GUIStyle customGUIStyle;

    /// <summary>
    /// Product id passed to GoogleIAB when the banner is pressed, and compared against in
    /// purchaseSucceededEvent to decide whether coins are credited.
    /// </summary>
    private static string UpgradeEverythingInAppPurchaseId = "android.test.purchased";
    /// <summary>
    /// Array form of the product ids, holding only the banner product.
    /// </summary>
    private static string[] InAppPurchaseIds = new[] { UpgradeEverythingInAppPurchaseId };

    /// <summary>
    /// Number of coins added to the player's total when the banner product purchase succeeds.
    /// </summary>
    private const int UpgradeEverythingBottlesQuantity = 300000;

    /// <summary>
    /// Power-up levels run from 0 up to this value. DisplayButton draws this many level pips, and
    /// reaching this level marks the power-up as bought.
    /// </summary>
    public const int MaxPowerUpLevel = 5;
    /// <summary>
    /// Price of the next upgrade, indexed by the current level: a power-up at level 0 costs 1000
    /// and one at level 3 costs 10000. Index 5 is never read, because reaching MaxPowerUpLevel
    /// marks the item bought instead of storing a new price.
    /// </summary>
    private static readonly int[] PowerUpUpgradePrices = new[] { 1000, 3000, 8000, 10000, 15000};

    /// <summary>
    /// Serializable so the rects can be edited in the inspector. It adds the store-specific rects
    /// to the base ButtonInfo, whose backgroundRect and nameRect DisplayButton also uses. Every y
    /// value gets the row padding added at draw time.
    /// </summary>
    [Serializable]
    public class StoreButtonInfo : MenuListButton.ButtonInfo
    {
        public Rect iconRect;
        public Rect iconPadding;
        public Rect iconBackgroundRect;
        public Rect bottlesRect;
        public Rect descriptionRect;
        public Rect bottleIconRect;
        public Rect levelIconRect;
        /// <summary>
        /// Horizontal step between level pips: pip i is drawn at levelIconRect.x + i *
        /// levelIconPaddingX.
        /// </summary>
        public float levelIconPaddingX;
        public Rect buyButtonRect;
    }

    /// <summary>
    /// Chooses the purchase path in OnBuyButtonClicked. Among bought items, only Vehicle items
    /// react to being selected.
    /// </summary>
    public enum StoreMenuButtonType
    {
        PowerUp,
        Vehicle,
        Location
    }

    /// <summary>
    /// A MenuListButton that carries store data and draws its own row. The static Instance is a
    /// container whose Buttons list holds the real items, and the controller calls UncheckAll,
    /// UnselectAll and GetButtonsById on that container.
    /// </summary>
    private class StoreButton : MenuListButton
    {
        /// <summary>
        /// Both events are raised from DisplayButton. The buy event fires when the Buy area is
        /// pressed on an unbought item. The select event fires when the row background is tapped on
        /// a bought item while taps are being handled.
        /// </summary>
        public delegate void StoreButtonEventsHandler(StoreButton button);
        public event StoreButtonEventsHandler OnBuyButtonClicked;
        public event StoreButtonEventsHandler OnStoreItemSelected;

        /// <summary>
        /// Root container that InitButtons replaces. Every static helper in the controller reaches
        /// items through it, so it is null until Start has run.
        /// </summary>
        public static StoreButton Instance;
        
        public StoreMenuButtonType ButtonType { get; set; }
        public PersonController.PlayerVehicle PlayerVehicle { get; set; }
        public PowerUp.PowerUpType PowerUpType { get; set; }
        /// <summary>
        /// Price in coins. For power-ups it is the next upgrade price and is persisted after each
        /// upgrade; for other items it is a fixed literal.
        /// </summary>
        public int BottlesCount { get; set; }
        /// <summary>
        /// Upgrade level from 0 to MaxPowerUpLevel for power-ups. The value -1 marks items without
        /// levels, which hides the pips and always shows the description.
        /// </summary>
        public int Level { get; set; }
        /// <summary>
        /// A null value means no achievement is reported when the item completes.
        /// </summary>
        public string AchievementId { get; set; }

        public GUISkin OptionsSkin { get; set; }
        public GUISkin InGameSkin { get; set; }

        public Font DescriptionFont { get; set; }

        public Texture2D IconBackground { get; set; }
        public Texture2D Icon { get; set; }
        public Texture2D BottleIcon { get; set; }
        public Texture2D LevelIconOn { get; set; }
        public Texture2D LevelIconOff { get; set; }

        /// <summary>
        /// Rebuilds the whole catalog on each call from saved PlayerPrefs state. Missing keys fall
        /// back to the first upgrade price, level 0, and not bought (GetInt returns 0 and
        /// Convert.ToBoolean(0) is false). The first runner is free and always bought. It is
        /// selected when the saved runner key is missing or equals it; each other runner is
        /// selected only when the key matches it, so at most one runner is selected. Icons load
        /// from Resources through "as Texture2D", so a missing asset yields null and DisplayButton
        /// then skips the icon.
        /// </summary>
        public static void InitButtons()
        {
            // Instance is a bare StoreButton that only holds the list; its own store fields are
            // left at their defaults.
            Instance = new StoreButton
                           {
                               Buttons = new List<MenuListButton>
                                             {
                                                 new StoreButton
                                                     {
                                                         // The PlayerPrefs keys read for power-ups must equal
                                                         // Id plus the postfixes written by
                                                         // OnUpgradePowerUpButtonClicked and
                                                         // MarkItemAsBought.
                                                         Id = GoldenStaffButtonId,
                                                         Name = "Magnet",
                                                         ButtonType = StoreMenuButtonType.PowerUp,
                                                         PowerUpType = PowerUp.PowerUpType.GoldenStaff,
                                                         PlayerVehicle = PersonController.PlayerVehicle.None,
                                                         BottlesCount = PlayerPrefs.GetInt("GoldenStaffBottlesCount", PowerUpUpgradePrices[0]),
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("GoldenStaffIsBought")),
                                                         IsSelected = false,
                                                         Description = "Increase the duration of the Magnet",
                                                         Level = PlayerPrefs.GetInt("GoldenStaffLevel", 0),
                                                         AchievementId = "in.ellavel.gangnamrun.fullyupgrademagnet",
                                                         Icon = Resources.Load("UpgradeIcons/magnet") as Texture2D
                                                     },
                                                     new StoreButton
                                                     {
                                                         Id = WormHoleButtonId,
                                                         Name = "Sprint",
                                                         ButtonType = StoreMenuButtonType.PowerUp,
                                                         PowerUpType = PowerUp.PowerUpType.WormHole,
                                                         PlayerVehicle = PersonController.PlayerVehicle.None,
                                                         BottlesCount = PlayerPrefs.GetInt("WormHoleBottlesCount", PowerUpUpgradePrices[0]),
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("WormHoleIsBought")),
                                                         IsSelected = false,
                                                         Description = "Increase the duration of the Sprint",
                                                         Level = PlayerPrefs.GetInt("WormHoleLevel", 0),
                                                         AchievementId = "in.ellavel.gangnamrun.fullyupgradedoodledoo",
                                                         Icon = Resources.Load("UpgradeIcons/sprint") as Texture2D
                                                     },
                                                     new StoreButton
                                                     {
                                                         Id = WineBoosterButtonId,
                                                         Name = "Big Bite",
                                                         ButtonType = StoreMenuButtonType.PowerUp,
                                                         PowerUpType = PowerUp.PowerUpType.WineBooster,
                                                         PlayerVehicle = PersonController.PlayerVehicle.None,
                                                         BottlesCount = PlayerPrefs.GetInt("WineBoosterBottlesCount", PowerUpUpgradePrices[0]),
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("WineBoosterIsBought")),
                                                         IsSelected = false,
                                                         Description = "Increase the duration of the Big Bite",
                                                         Level = PlayerPrefs.GetInt("WineBoosterLevel", 0),
                                                         AchievementId = "in.ellavel.gangnamrun.fullyupgrade2xbigbite",
                                                         Icon = Resources.Load("UpgradeIcons/2X") as Texture2D
                                                     },
                                                     new StoreButton
                                                     {
                                                         Id = TigerClawButtonId,
                                                         Name = "Shield",
                                                         ButtonType = StoreMenuButtonType.PowerUp,
                                                         PowerUpType = PowerUp.PowerUpType.TigerClaw,
                                                         PlayerVehicle = PersonController.PlayerVehicle.None,
                                                         BottlesCount = PlayerPrefs.GetInt("TigerClawBottlesCount", PowerUpUpgradePrices[0]),
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("TigerClawIsBought")),
                                                         IsSelected = false,
                                                         Description = "Increase the duration of the Shield",
                                                         Level = PlayerPrefs.GetInt("TigerClawLevel", 0),
                                                         AchievementId = "in.ellavel.gangnamrun.fullyupgradeshield",
                                                         Icon = Resources.Load("UpgradeIcons/shield") as Texture2D
                                                     },
                                                 new StoreButton
                                                     {
                                                         Id = TheFatDragonButtonId,
                                                         Name = "Bruce Sporty",
                                                         ButtonType = StoreMenuButtonType.Vehicle,
                                                         PowerUpType = PowerUp.PowerUpType.None,
                                                         PlayerVehicle = PersonController.PlayerVehicle.TheFatDragon,
                                                         BottlesCount = 0,
                                                         IsBought = true,
                                                         IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.TheFatDragon,
                                                         Description = "Die once and start again",
                                                         Level = -1,
                                                         AchievementId = null,
                                                         Icon = Resources.Load("UpgradeIcons/scooter") as Texture2D
                                                     },
                                                 new StoreButton
                                                     {
                                                         Id = HoverBoardButtonId,
                                                         Name = "Bruce Casual",
                                                         ButtonType = StoreMenuButtonType.Vehicle,
                                                         PowerUpType = PowerUp.PowerUpType.None,
                                                         PlayerVehicle = PersonController.PlayerVehicle.HoverBoard,
                                                         BottlesCount = 25000,
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("HoverBoardIsBought")),
                                                         IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.HoverBoard,
                                                         Description = "2 Lives always when you upgrade\nto Bruce Casual",
                                                         Level = -1,
                                                         AchievementId = "in.ellavel.gangnamrun.unlockhoverboard",
                                                         Icon = Resources.Load("UpgradeIcons/dirtbike") as Texture2D
                                                     },
                                                 new StoreButton
                                                     {
                                                         Id = StolenCapeButtonId,
                                                         Name = "Bruce Party",
                                                         ButtonType = StoreMenuButtonType.Vehicle,
                                                         PowerUpType = PowerUp.PowerUpType.None,
                                                         PlayerVehicle = PersonController.PlayerVehicle.StolenCape,
                                                         BottlesCount = 30000,
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("StolenCapeIsBought")),
                                                         IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.StolenCape,
                                                         Description = "3 Lives always when you upgrade\nto the Bruce Party",
                                                         Level = -1,
                                                         AchievementId = "in.ellavel.gangnamrun.unlockstolencape",
                                                         Icon = Resources.Load("UpgradeIcons/easyrider") as Texture2D
                                                     },
                                                 new StoreButton
                                                     {
                                                         Id = UFOFromPlutoButtonId,
                                                         Name = "Caitlyn",
                                                         ButtonType = StoreMenuButtonType.Vehicle,
                                                         PowerUpType = PowerUp.PowerUpType.None,
                                                         PlayerVehicle = PersonController.PlayerVehicle.UFOFromPluto,
                                                         BottlesCount = 45000,
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("UFOFromPlutoIsBought")),
                                                         IsSelected = PlayerPrefs.GetInt(PlayerVehicleKey, (int)PersonController.PlayerVehicle.TheFatDragon) == (int)PersonController.PlayerVehicle.UFOFromPluto,
                                                         Description = "5 Lives always when you upgrade\nto Caitlyn",
                                                         Level = -1,
                                                         AchievementId = "in.ellavel.gangnamrun.unlockufofrompluto",
                                                         Icon = Resources.Load("UpgradeIcons/hoverbike") as Texture2D
                                                     },
                                                 new StoreButton
                                                     {
                                                         Id = SurvivalModeButtonId,
                                                         Name = "Survival Mode",
                                                         ButtonType = StoreMenuButtonType.Location,
                                                         PowerUpType = PowerUp.PowerUpType.None,
                                                         PlayerVehicle = PersonController.PlayerVehicle.None,
                                                         BottlesCount = 50000,
                                                         IsBought = Convert.ToBoolean(PlayerPrefs.GetInt("SurvivalModeIsBought")),
                                                         IsSelected = false,
                                                         Description = "No Coins. No Fly\nThink you can beat this?",
                                                         Level = -1,
                                                         AchievementId = null,
                                                         Icon = Resources.Load("UpgradeIcons/hotred-scooter") as Texture2D,
                                                      }
                                             }
                           };
        }

        /// <summary>
        /// Draws one row, shifted down by padding in unscaled units, and handles its clicks. It
        /// runs on every GUI pass, so its GUIStyles are rebuilt on each call. handleTap gates only
        /// the background tap (check and select); the Buy area reacts whatever its value. Draw
        /// order matters: immediate-mode controls receive input in call order, and later draws
        /// paint over earlier ones.
        /// </summary>
        public override void DisplayButton(float padding, bool handleTap)
        {
            GUI.skin = MenuSkin;

            // Checked rows use the alternate layout. The casts rely on Start having assigned
            // StoreButtonInfo objects to Info and CheckedInfo.
            var info = IsChecked ? (StoreButtonInfo) CheckedInfo : (StoreButtonInfo) Info;

            // Copies the skin style so changing its font and padding leaves the shared options
            // skin untouched.
            GUIStyle buyButtonStyle = new GUIStyle(OptionsSkin.customStyles[3]);
            buyButtonStyle.font = ButtonNameFont;
            buyButtonStyle.padding.top = 2;
            // This invisible buy control comes before the background so it takes the press where
            // the two overlap. The visible "Buy" label is drawn again later, on top of the
            // background.
            if (!IsBought && AudioController.ButtonSound(Tools.ScaledRect( info.buyButtonRect.x, info.buyButtonRect.y + padding, info.buyButtonRect.width, info.buyButtonRect.height,false,false), string.Empty, buyButtonStyle))
            {
                Debug.Log("Buy button '" + Name + "' clicked");
                if (OnBuyButtonClicked != null)
                {
                    OnBuyButtonClicked(this);
                }
            }

            
            
            GUIStyle buttonBackgroundStyle = new GUIStyle();
            buttonBackgroundStyle.normal.background = ButtonBackground;
            // The background is drawn as a button so that the whole row is tappable.
            if (AudioController.ButtonSound(Tools.ScaledRect( info.backgroundRect.x, info.backgroundRect.y + padding, info.backgroundRect.width, info.backgroundRect.height,true,false), string.Empty, buttonBackgroundStyle))
            {
                if (handleTap)
                {
                    // Only one row can be checked at a time: all rows are cleared through the
                    // shared container before this one is set.
                    Instance.UncheckAll();
                    SetChecked(this);
                    
                    // Tapping an unbought row only checks it, which shows a power-up's
                    // description. The selection event fires only for bought items.
                    if (IsBought && OnStoreItemSelected != null)
                    {
                        OnStoreItemSelected(this);
                    }
                }
            }

            if (!IsBought)
            {
                // Redraws the buy control with its text so it appears above the background. Its
                // return value is ignored because the earlier call already handled the click.
                AudioController.ButtonSound(Tools.ScaledRect( info.buyButtonRect.x, info.buyButtonRect.y + padding, info.buyButtonRect.width, info.buyButtonRect.height,false,false), "Buy", buyButtonStyle);
            }

            // The icon is drawn as a textured button whose result is ignored, so it adds visuals
            // but no action.
            if (Icon != null)
            {
                GUIStyle iconStyle = new GUIStyle();
                iconStyle.normal.background = Icon;
                AudioController.ButtonSound(Tools.ScaledRect( info.iconRect.x, info.iconRect.y + padding, info.iconRect.width, info.iconRect.height,false,false), string.Empty, iconStyle);
                
            }

            GUIStyle buttonNameStyle = new GUIStyle();
            buttonNameStyle.font = ButtonNameFont;
            buttonNameStyle.fontSize = 40;
            buttonNameStyle.alignment = TextAnchor.MiddleLeft;
            buttonNameStyle.normal.textColor = Color.white;

            GUI.Label(Tools.ScaledRect( info.nameRect.x, info.nameRect.y + padding, info.nameRect.width, info.nameRect.height, false, false), Name, buttonNameStyle);

            GUIStyle bottlesCountStyle = new GUIStyle();
            bottlesCountStyle.font = InGameSkin.font;
            bottlesCountStyle.fontSize = 40;
            bottlesCountStyle.alignment = TextAnchor.MiddleRight;
            // Bought items show their status in black, and unbought items show their price in
            // yellow.
            bottlesCountStyle.normal.textColor = IsBought ? new Color(0.0f, 0.0f, 0.0f) : Color.yellow;

            // Label text: "Active" when bought and selected, "Bought" when bought otherwise, and
            // otherwise the price with group separators, so 25000 shows as "25,000" under a
            // culture that uses commas.
            GUI.Label(Tools.ScaledRect( info.bottlesRect.x, info.bottlesRect.y + padding, info.bottlesRect.width, info.bottlesRect.height, false, false), IsBought ? IsSelected ? "Active" : "Bought" : string.Format("{0:N0}", BottlesCount), bottlesCountStyle);

            if (!IsBought)
            {
                GUIStyle bottleIconStyle = new GUIStyle();
                bottleIconStyle.normal.background = BottleIcon;
                AudioController.ButtonSound(Tools.ScaledRect( info.bottleIconRect.x, info.bottleIconRect.y + padding, info.bottleIconRect.width, info.bottleIconRect.height,false,false), string.Empty, bottleIconStyle);
            }

            // Pips appear only for power-ups (Level 0 or higher). At Level 2, pips 0 and 1 use
            // LevelIconOn and pips 2 to 4 use LevelIconOff, because of the i <= Level - 1 test.
            if (Level > -1)
            {
                for (int i = 0; i != MaxPowerUpLevel; i++)
                {
                    GUIStyle style = new GUIStyle();
                    style.normal.background = i <= Level - 1 ? LevelIconOn : LevelIconOff;
                    AudioController.ButtonSound(Tools.ScaledRect( info.levelIconRect.x + i * info.levelIconPaddingX, info.levelIconRect.y + padding, info.levelIconRect.width, info.levelIconRect.height,false,false), string.Empty, style);
                }
            }

            // Items without levels always show their description; power-ups show it only while
            // checked.
            if (Level == -1 || IsChecked)
            {
                GUIStyle descriptionStyle = new GUIStyle();
                descriptionStyle.font = DescriptionFont;
                descriptionStyle.fontSize = 20;
                descriptionStyle.wordWrap = true;
                descriptionStyle.alignment = TextAnchor.UpperLeft;
                descriptionStyle.normal.textColor = Color.white;

                // Items without levels always take the description position from the unchecked
                // layout, so the text does not jump when tapped. The width is halved at draw time.
                var infoSource = Level == -1 ? (StoreButtonInfo)Info : info;
                GUI.Label(Tools.ScaledRect( infoSource.descriptionRect.x, infoSource.descriptionRect.y + padding, infoSource.descriptionRect.width * 0.5f, infoSource.descriptionRect.height,false,false), Description, descriptionStyle);
            }
        }
    }

    /// <summary>
    /// Reads PlayerPrefs directly, so it works before the catalog is built. Any vehicle not listed
    /// in the switch, including the free runner and None, counts as bought. A missing key reads as
    /// 0, which means not bought.
    /// </summary>
    public static bool IsVehicleBought(PersonController.PlayerVehicle vehicle)
    {
        string buttonId = null;
        switch (vehicle)
        {
            case PersonController.PlayerVehicle.HoverBoard:
                buttonId = HoverBoardButtonId;
                break;
            case PersonController.PlayerVehicle.StolenCape:
                buttonId = StolenCapeButtonId;
                break;
            case PersonController.PlayerVehicle.UFOFromPluto:
                buttonId = UFOFromPlutoButtonId;
                break;
        }

        if (buttonId == null)
        {
            return true;
        }

        // For example, HoverBoard checks the key "HoverBoardIsBought", which MarkItemAsBought sets
        // to 1.
        return PlayerPrefs.GetInt(buttonId + IsBoughtPlayerPrefsPostfix) != 0;
    }

    /// <summary>
    /// The order matters: init IAB, register the scroll-view drawer, build the catalog, then wire
    /// up each item. Handlers are attached to the buttons that exist at this moment, so a catalog
    /// rebuilt by another InitButtons call would have no buy or select handlers.
    /// </summary>
    private void Start()
    {
        var publicKey =
            "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        GoogleIAB.init(publicKey);

        // MenuScreen invokes DisplayContent while drawing its scroll view.
        GetComponent<MenuScreen>().OnScrollViewGUI += DisplayContent;

        StoreButton.InitButtons();

        // Buttons is a list of MenuListButton. The foreach casts each item to StoreButton, which
        // holds because InitButtons adds only StoreButtons.
        foreach (StoreButton button in StoreButton.Instance.Buttons)
        {
            // These assignments copy references to the inspector assets and layouts into each
            // item, and DisplayButton reads them on every pass.
            button.ButtonBackground = buttonBackground;
            button.MenuSkin = menuSkin;
            button.Info = buttonsInfo;
            button.CheckedInfo = buttonsCheckedInfo;
            button.OptionsSkin = optionsSkin;
            button.InGameSkin = inGameSkin;
            button.ButtonNameFont = buttonNameFont;
            button.DescriptionFont = descriptionFont;
            button.IconBackground = iconBackground;
            button.BottleIcon = bottleIcon;
            button.LevelIconOn = levelIconOn;
            button.LevelIconOff = levelIconOff;
            button.OnBuyButtonClicked += OnBuyButtonClicked;
            button.OnStoreItemSelected += OnStoreItemSelected;
        }
    }

    /// <summary>
    /// The IAB events are static. Subscribing here and removing the handlers in OnDisable means
    /// only an enabled store reacts to purchase results, and handlers do not pile up across enable
    /// cycles.
    /// </summary>
    private void OnEnable()
    {
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    }

    private void OnDisable()
    {
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Draws the fixed header outside the scroll view: the banner purchase, the coin total, and the
    /// buy-coins and back buttons. Unity can call it several times per frame, once for each GUI
    /// event.
    /// </summary>
    private void OnGUI()
    {
        // The whole banner rect acts as a button that starts the real-money purchase.
        if (AudioController.ButtonSound(Tools.ScaledRect(bannerRect.x, bannerRect.y, bannerRect.width, bannerRect.height,false,false), string.Empty, customGUIStyle))
        {
            BuyBottles(UpgradeEverythingInAppPurchaseId);
        }

        GUI.skin = menuSkin;
        // The header backdrop and coin panel reuse the normal and hover background textures of one
        // menu-skin style.
        GUI.DrawTexture(Tools.ScaledRect(0, 0, 400, 55, true, false), GUI.skin.customStyles[16].normal.background);
        GUI.DrawTexture(Tools.ScaledRect(15, 15, 180, 45, true, false), GUI.skin.customStyles[16].hover.background);

        GUIStyle bottlesCountStyle = new GUIStyle();
        bottlesCountStyle.font = bottlesFont;
        bottlesCountStyle.fontSize = 50;
        bottlesCountStyle.alignment = TextAnchor.MiddleLeft;
        bottlesCountStyle.normal.textColor = Color.white;

        // The coin total is read from StatsController on every pass, so a purchase shows up
        // immediately.
        GUI.Label(Tools.ScaleRect(bottlesRect,false,false), string.Format("{0:N0}", StatsController.Instance.TotalBottles), bottlesCountStyle);

        GUIStyle bottleIconStyle = new GUIStyle();
        bottleIconStyle.normal.background = bottleIcon;
        AudioController.ButtonSound(Tools.ScaleRect(bottlesIconRect,false,false), string.Empty, bottleIconStyle);

		// Switches the scene UI to the coins menu rather than starting a purchase here.
		if (AudioController.ButtonSound(Tools.ScaleRect(getBottlesButtonRect), "Buy Coins", bottlesCountStyle))
		{
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.BottlesMenu);
		}
        
		if (AudioController.ButtonSound(Tools.ScaledRect(backButtonRect.x, backButtonRect.y, backButtonRect.width, backButtonRect.height,false,false), "Back", menuSkin.customStyles[7]))
		{
            // Clears checked rows before leaving, so the store reopens with every row collapsed.
            StoreButton.Instance.UncheckAll();
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
		}
    }

    /// <summary>
    /// Stacks three sections vertically. Each section is drawn in its own full-screen GUI group
    /// that starts at the running offset. The value DisplayButtonsSeries returns is added to
    /// offsetY, then scaled with Tools.ScaleScalar to place the next group. All three sections
    /// share the same ButtonsSeriesInfo.
    /// </summary>
    private void DisplayContent(bool handleTap)
    {
        float offsetY = 0.0f;

        GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width, Screen.height));
        var info = new MenuScreen.ButtonsSeriesInfo
                       {
                           buttonsPadding = new Rect(0, 0, 0, buttonsPadding),
                           labelBottomPadding = labelsBottomPadding,
                           labelTopPadding = labelsTopPadding,
                           labelRect = labelsRect
                       };

        // The order of Ids in each list sets the order of rows within the section.
        offsetY += GetComponent<MenuScreen>().DisplayButtonsSeries("Powerups",
                                                     StoreButton.Instance.GetButtonsById(new List<string>() {GoldenStaffButtonId, WormHoleButtonId, WineBoosterButtonId, TigerClawButtonId}),
                                                     info, handleTap);
        GUI.EndGroup();

        GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width, Screen.height));
        offsetY += GetComponent<MenuScreen>().DisplayButtonsSeries("Runners & Lives",
                                                     StoreButton.Instance.GetButtonsById(new List<string>() { TheFatDragonButtonId, HoverBoardButtonId, StolenCapeButtonId, UFOFromPlutoButtonId }),
                                                     info, handleTap);
        GUI.EndGroup();

        GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width, Screen.height));
        offsetY += GetComponent<MenuScreen>().DisplayButtonsSeries("Unlock Levels",
                                                     StoreButton.Instance.GetButtonsById(new List<string>() {SurvivalModeButtonId}),
                                                     info, handleTap);
        GUI.EndGroup();
    }

    /// <summary>
    /// Dispatches a buy press by item type. Each case also builds a small dictionary of name
    /// strings after the purchase attempt; for power-ups, the level recorded there is the value
    /// after the attempt.
    /// </summary>
    private void OnBuyButtonClicked(StoreButton button)
    {
        switch (button.ButtonType)
        {
            case StoreMenuButtonType.PowerUp:
                {
                    OnUpgradePowerUpButtonClicked(button);
                    
                    var powerUpEvent = new Dictionary<string, string>();
                    powerUpEvent.Add("Power up", button.Name);
                    powerUpEvent.Add(LevelPlayerPrefsPostfix, button.Level.ToString());
                    break;
                }
            case StoreMenuButtonType.Vehicle:
                OnBuyVehicleButtonClicked(button);
                    var vehicleEvent = new Dictionary<string, string>();
                    vehicleEvent.Add("Vehicle", button.Name);
                break;
            case StoreMenuButtonType.Location:
                OnBuyLocationButtonClicked(button);
                var locationEvent = new Dictionary<string, string>();
                locationEvent.Add("Location", button.Name);
                break;
        }
    }

    /// <summary>
    /// Power-ups already at the cap are ignored. Payment goes through TakeBottleLikeGameCoins, and
    /// the upgrade applies only when that returns true. For example, at level 1 with price 3000,
    /// success raises the level to 2, saves it, updates the duration, then stores
    /// PowerUpUpgradePrices[2] = 8000 as the next price. From level 4, paying 15000 reaches level
    /// 5, which marks the item bought (hiding Buy) and reports its achievement instead of storing a
    /// price.
    /// </summary>
    private void OnUpgradePowerUpButtonClicked(StoreButton button)
    {
        if (button.Level < MaxPowerUpLevel)
        {
            Debug.Log("Distract coins:"+button.BottlesCount);
            if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
            {
                button.Level++;
                PlayerPrefs.SetInt(button.Id + LevelPlayerPrefsPostfix, button.Level);
                // Passes the new level to PowerUp right away, so the longer duration is applied as
                // soon as the upgrade is paid for.
                PowerUp.SetPowerUpDurationTimeForPowerUpType(button.PowerUpType, button.Level);

                if (button.Level >= MaxPowerUpLevel)
                {
                    MarkItemAsBought(button);
                    ReportButtonAchievement(button);
                }
                else
                {
                    button.BottlesCount = PowerUpUpgradePrices[button.Level];
                    PlayerPrefs.SetInt(button.Id + BottlesCountPlayerPrefsPostfix, button.BottlesCount);
                }
            }
            else
            {
                // Shown when the coin check fails; the level and price stay unchanged.
                GetComponent<MenuScreen>().ShowDialog("Get Coins", "Sorry, you have too few gems to purchase the item.", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
            }
        }
    }

    /// <summary>
    /// Skips items with no achievement Id; the free runner and the mode item have none.
    /// </summary>
    private static void ReportButtonAchievement(StoreButton button)
    {
        if (button.AchievementId != null)
        {
            AchievementsController.ReportAchievement(button.AchievementId);
        }
    }

    /// <summary>
    /// After payment, the item is marked bought, made the active runner, and its achievement is
    /// reported. MarkItemAsBought collapses the rows before SelectPlayerVehicle moves the Active
    /// mark.
    /// </summary>
    private void OnBuyVehicleButtonClicked(StoreButton button)
    {
        if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
        {
            MarkItemAsBought(button);
            SelectPlayerVehicle(button);
            ReportButtonAchievement(button);
        }
        else
        {
            GetComponent<MenuScreen>().ShowDialog("Get Coins", "Sorry, you have too few coins to purchase the item.", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
        }
    }

    /// <summary>
    /// The mode item is only marked bought after payment; it has no selection step and no
    /// achievement.
    /// </summary>
    private void OnBuyLocationButtonClicked(StoreButton button)
    {
        if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
        {
            MarkItemAsBought(button);
        }
        else
        {
            GetComponent<MenuScreen>().ShowDialog("Get Coins", "Sorry, you have too few coins to purchase the item.", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
        }
    }

    /// <summary>
    /// Tapping a bought runner makes it the active one; bought items of other types ignore
    /// selection.
    /// </summary>
    private static void OnStoreItemSelected(StoreButton button)
    {
        if (button.ButtonType != StoreMenuButtonType.Vehicle)
        {
            return;
        }

        SelectPlayerVehicle(button);
    }

    /// <summary>
    /// Sets the flag in memory and writes 1 under Id plus the IsBought postfix, the key that
    /// InitButtons and IsVehicleBought read. It also collapses every row.
    /// </summary>
    private static void MarkItemAsBought(StoreButton button)
    {
        button.IsBought = true;
        PlayerPrefs.SetInt(button.Id + IsBoughtPlayerPrefsPostfix, 1);
        StoreButton.Instance.UncheckAll();
    }

    /// <summary>
    /// Saves the runner choice, then clears selection on every row before setting this one. Without
    /// the clear, the previous runner would still show "Active".
    /// </summary>
    private static void SelectPlayerVehicle(StoreButton button)
    {
        PlayerPrefs.SetInt(PlayerVehicleKey, (int)button.PlayerVehicle);

        StoreButton.Instance.UnselectAll();
        button.IsSelected = true;
    }

    /// <summary>
    /// Only starts the purchase flow. The result arrives later through the IAB success or failure
    /// event handlers subscribed in OnEnable.
    /// </summary>
    private void BuyBottles(string productId)
    {
        GoogleIAB.purchaseProduct(productId);
        Debug.Log("Purchase Product");
    }

    /// <summary>
    /// Only the banner product credits coins and marks the game as upgraded. Any other product id
    /// still shows the success dialog.
    /// </summary>
    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        if (purchase.productId == UpgradeEverythingInAppPurchaseId)
        {
            AddBottlesToTotalBottlesCount(UpgradeEverythingBottlesQuantity);
            StatsController.Instance.SetGameUpgradedToProVersion();
        }

        GetComponent<MenuScreen>().ShowDialog("Purchase successful", "The purchase was done successfully.", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
    }

    /// <summary>
    /// Every failure shows the same dialog; the error text and response code are not displayed to
    /// the player.
    /// </summary>
    private void purchaseFailedEvent(string error, int response)
    {
        GetComponent<MenuScreen>().ShowDialog("Purchase failed", "The purchase failed.", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
    }

    /// <summary>
    /// Credits coins through StatsController.BuyBottleOnStore rather than by editing the total
    /// directly.
    /// </summary>
    private static void AddBottlesToTotalBottlesCount(int addBottleCount)
    {
        StatsController.Instance.BuyBottleOnStore(addBottleCount);
    }
}
