/*
 * Runs a store screen that sells bottles through in-app billing. Start initializes the billing
 * plugin, hooks DisplayContent into the MenuScreen's non-scroll GUI pass and builds the static
 * BottlesButton rows. It then copies the inspector skins, fonts and layout info onto each row and
 * subscribes to its click event. On each GUI pass, DisplayContent draws the rows that are not yet
 * bought as one series, and OnGUI draws the header strip and the back button. A click on an in-app
 * purchase row starts a purchase by product id. The billing manager's success event, subscribed
 * only while the component is enabled, then credits the bottles to the stats and shows a dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BottlesMenuController : MonoBehaviour
{
    private int tempScore;

    public List<Texture2D> userListAvatars;
    public List<string> userListNames;
    public List<double> userListScores;

    #region Do not delete

    private const string FB_APP_ID = "[fb_id]";

    // Screenshot filenames
    public static string screenshotFilename = "FBpromo.jpg";

    // Icon URL
    public const string ICON_URL = "http://icons.example/pizzarace3d.png";

    private const string NEXT_ACTION_NONE = "NextActionNone";
    private const string NEXT_ACTION_POST_SCORE = "NextActionPostScore";
    private const string NEXT_ACTION_POST_TO_WALL = "NextActionPostToWall";
    private const string NEXT_ACTION_POST_REQUEST_PERMISSION = "NextActionRequestPermission";

    private string _currentId = null;

    #endregion

    private string nextAction = NEXT_ACTION_NONE;

    private bool permissionIsValid = false;
    private List<object> currentPermissions;

    private int _bestScore = -1;

    private int leaderboardTotal = 0;
    private int leaderboardCount = 0;
    public bool canUseTweetSheet = false;
    
    public GUISkin menuSkin;
    public GUISkin optionsSkin;
    public GUISkin inGameSkin;
    public Texture2D buttonBackground;
    public BottlesButtonInfo buttonsInfo;
    public Font buttonNameFont;
    public Font descriptionFont;
    public MenuScreen.ButtonsSeriesInfo seriesInfo;
    public Rect backButtonRect;

    public int bestScore
    {
        get
        {
            return _bestScore;
        }
    }

    public string currentId
    {
        get
        {
            return _currentId;
        }
    }

    public Rect bannerRect;

    public GUIStyle customGUIStyle;

    /// <summary>
    /// BottlesButton.Instance only exists after InitButtons runs here, and both DisplayContent and
    /// OnGUI dereference it, so this setup has to come before any GUI pass.
    /// </summary>
    private void Start()
    {
        // Init the IAB system with your public key
        var key = "[google_iab_public_key]";
        // The billing plugin is initialized before any row can reach BuyBottles, which calls
        // purchaseProduct on it.
        GoogleIAB.init(key);

        // The handleTap flag that DisplayContent receives is forwarded through
        // DisplayButtonsSeries to each row, so rows react to taps only when that flag is true.
        GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayContent;

        BottlesButton.InitButtons();
        // Buttons is a list of MenuListButton, and the foreach casts each entry to BottlesButton.
        // The cast holds because InitButtons fills the list only with BottlesButton instances.
        foreach (BottlesButton button in BottlesButton.Instance.Buttons)
        {
            button.ButtonBackground = buttonBackground;
            button.MenuSkin = menuSkin;
            button.Info = buttonsInfo;
            // CheckedInfo gets the same layout object as Info, so a checked row uses the same
            // rects as an unchecked one.
            button.CheckedInfo = buttonsInfo;
            button.OptionsSkin = optionsSkin;
            button.InGameSkin = inGameSkin;
            button.ButtonNameFont = buttonNameFont;
            button.DescriptionFont = descriptionFont;
            // Every row reports clicks to OnBottlesButtonClicked. The rows are new objects each
            // time InitButtons runs, so this wiring has to follow that call.
            button.BottlesButtonClicked += OnBottlesButtonClicked;
        }
    }

    private static bool IsIpad()
    {
        return false;
    }

    private static string[] InAppPurchaseIds =
    {
        UpgradeEverythingInAppPurchaseId
    };

    private const string UpgradeEverythingButtonId = "UpgradeEverything";
    private const string UpgradeEverythingWithAdsButtonId = "UpgradeEverythingWithAds";

    private const string ShareOnFacebookButtonId = "ShareOnFacebook"; //500
    private const string ShareOnTwitterButtonId = "ShareOnTwitter"; //500

    private const string LikeOnFacebookButtonId = "LikeOnFacebook"; //1000
    private const string FollowOnTwitterButtonId = "FollowOnTwitter"; //1000
    private const string SubscribeOnYoutubeButtonId = "SubscribeOnYoutube"; //1000
    private const string ReviewInAppStoreButtonId = "ReviewInAppStore"; //500

    /// <summary>
    /// The number of bottles credited to the stats when the upgrade purchase succeeds.
    /// </summary>
    private const int UpgradeEverythingBottlesQuantity = 300000;

    private const int ShareOnFacebookBottlesQuantity = 500;
    private const int ShareOnTwitterBottlesQuantity = 500;

    private const int LikeOnFacebookBottlesQuantity = 1000;
    private const int FollowOnTwitterBottlesQuantity = 1000;
    private const int SubscribeOnYoutubeBottlesQuantity = 1000;
    private const int ReviewInAppStoreBottlesQuantity = 500;

    private const string UpgradeEverythingInAppPurchaseId = "android.test.purchased";
    /// <summary>
    /// Appended to a row Id to build a PlayerPrefs key, e.g. "UpgradeEverything" becomes
    /// "UpgradeEverythingIsBought".
    /// </summary>
    private const string IsBoughtPlayerPrefsPostfix = "IsBought";

    public enum BottlesButtonType
    {
        InAppPurchase,
        SocialPromotion
    }

    /// <summary>
    /// A row of the bottles list that adds a bottle count, price, icon and purchase type to
    /// MenuListButton. The static Instance is only a container whose Buttons list holds the real
    /// rows; the rows leave the container's own fields unused.
    /// </summary>
    class BottlesButton : MenuListButton
    {
        public static BottlesButton Instance;

        public delegate void BottlesButtonEventsHandler(BottlesButton button);

        public event BottlesButtonEventsHandler BottlesButtonClicked;

        public bool IsFree { get; set; }
        public int BottlesCount { get; set; }
        public float Price { get; set; }
        public Texture2D Icon { get; set; }
        public BottlesButtonType ButtonType { get; set; }
        public string InAppPurchaseId { get; set; }
        public Font DescriptionFont { get; set; }

        public GUISkin InGameSkin { get; set; }
        public GUISkin OptionsSkin { get; set; }

        /// <summary>
        /// Each call replaces Instance with a fresh container and fresh rows. Handlers attached to
        /// earlier rows do not carry over to the new ones.
        /// </summary>
        public static void InitButtons()
        {
            Instance = new BottlesButton
            {
                Buttons = new List<MenuListButton>
                {  

                    new BottlesButton
                    {
                        // The Id ties this row to the filter in DisplayContent and to the
                        // PlayerPrefs key. If the star texture is missing from Resources, the "as
                        // Texture2D" cast gives null, and DisplayButton then skips the icon and
                        // the name shift.
                        Id = UpgradeEverythingButtonId,
                        Name = "Upgrade Everything",
                        BottlesCount = UpgradeEverythingBottlesQuantity,
                        IsBought = false,
                        Price = 2.99f,
                        Icon = Resources.Load("UpgradeIcons/star") as Texture2D,
                        ButtonType = BottlesButtonType.InAppPurchase,
                        InAppPurchaseId = UpgradeEverythingInAppPurchaseId
                    },
                }
            };
        }

        /// <summary>
        /// Draws one row with immediate-mode GUI. Every rect comes from the shared
        /// BottlesButtonInfo and has padding added to its y, so the caller can stack rows
        /// vertically.
        /// </summary>
        public override void DisplayButton(float padding, bool handleTap)
        {
            GUI.skin = MenuSkin;
            // The cast holds because Start assigns buttonsInfo, a BottlesButtonInfo, to Info on
            // every row.
            var info = (BottlesButtonInfo) Info;

            // This is a copy of custom style 3, so changing its font and top padding leaves the
            // shared skin untouched.
            var customStyle = new GUIStyle(OptionsSkin.customStyles[3]);
            customStyle.font = ButtonNameFont;
            customStyle.padding.top = 2;

            if (GUI.Button(
                Tools.ScaledRect(
                info.buyButtonRect.x,
                info.buyButtonRect.y + padding,
                info.buyButtonRect.width,
                info.buyButtonRect.height),
                "Buy",
                customStyle))
            {
                Debug.Log(string.Format("Buy button '{0}' clicked", Name));
            }

            var emptyStyle = new GUIStyle();
            emptyStyle.normal.background = ButtonBackground;

            // The whole-row background is the tap target, and it acts only when handleTap is true.
            // UncheckAll runs before SetChecked(this), so at most one row is checked at a time.
            // Only then is the click event raised.
            if (AudioController.ButtonSound(
                Tools.ScaledRect(
                info.backgroundRect.x,
                info.backgroundRect.y + padding,
                info.backgroundRect.width,
                info.backgroundRect.height,
                true),
                string.Empty,
                emptyStyle) && handleTap)
            {
                Instance.UncheckAll();
                SetChecked(this);

                // The null check skips raising the event when no handler is attached.
                if (BottlesButtonClicked != null)
                    BottlesButtonClicked(this);
            }

            if (Icon != null)
            {
                var iconStyle = new GUIStyle();
                iconStyle.normal.background = Icon;

                // The icon is drawn as a button, but its return value is ignored, so tapping the
                // icon does nothing further.
                AudioController.ButtonSound(
                    Tools.ScaledRect(
                    info.iconRect.x,
                    info.iconRect.y + padding,
                    info.iconRect.width,
                    info.iconRect.height),
                    string.Empty,
                    iconStyle);
            }

            var nameCustomStyle = new GUIStyle();
            nameCustomStyle.font = ButtonNameFont;
            nameCustomStyle.fontSize = 28;
            nameCustomStyle.wordWrap = true;
            nameCustomStyle.alignment = TextAnchor.MiddleLeft;
            nameCustomStyle.normal.textColor = Color.white;

            // With an icon, the name moves right by the icon width plus the icon padding. For
            // example, iconRect.width 100 and iconPadding.width 20 give nameRect.x + 120. Without
            // an icon, the name starts at nameRect.x.
            GUI.Label(
                Tools.ScaledRect(
                    info.nameRect.x + (Icon != null ? info.iconPadding.width + info.iconRect.width : 0),
                    info.nameRect.y + padding,
                    info.nameRect.width,
                    info.nameRect.height),
                Name,
                nameCustomStyle);

            var descrCustomStyle = new GUIStyle();
            descrCustomStyle.font = DescriptionFont;
            descrCustomStyle.fontSize = 18;
            descrCustomStyle.wordWrap = true;
            descrCustomStyle.alignment = TextAnchor.UpperLeft;
            descrCustomStyle.normal.textColor = Color.white;

            // The description uses only the left half of descriptionRect's width.
            GUI.Label(
                Tools.ScaledRect(
                    info.descriptionRect.x,
                    info.descriptionRect.y + padding,
                    info.descriptionRect.width * 0.5f,
                    info.descriptionRect.height),
                Description,
                descrCustomStyle);

            var bottlesCustomStyle = new GUIStyle();
            bottlesCustomStyle.font = InGameSkin.font;
            bottlesCustomStyle.fontSize = 25;
            bottlesCustomStyle.alignment = TextAnchor.MiddleLeft;
            // The bottle amount is yellow while the row is not bought and a dark teal once
            // IsBought is set.
            bottlesCustomStyle.normal.textColor = !IsBought ? Color.yellow : new Color(0.04f, 0.25f, 0.25f);

            GUI.DrawTexture(
                Tools.ScaledRect(
                    info.bottlesIconRect.x,
                    info.bottlesIconRect.y + padding,
                    info.bottlesIconRect.width,
                    info.bottlesIconRect.height),
                info.bottlesIcon);

            // N0 adds group separators and drops decimals, e.g. 300000 shows as "300,000" under an
            // en-US culture.
            GUI.Label(
                Tools.ScaledRect(
                    info.bottlesRect.x,
                    info.bottlesRect.y + padding,
                    info.bottlesRect.width,
                    info.bottlesRect.height),
                string.Format("{0:N0}", BottlesCount),
                bottlesCustomStyle);

            var priceCustomStyle = new GUIStyle();
            priceCustomStyle.font = info.priceFont;
            priceCustomStyle.fontSize = 30;
            priceCustomStyle.alignment = TextAnchor.MiddleRight;
            priceCustomStyle.normal.textColor = Color.yellow;

            // Any nonzero price is shown as text, e.g. 2.99 becomes "$2.99". A price of exactly 0
            // draws the texture from custom style 18 instead, in the right half of the price rect
            // and at twice its height.
            if (Price != 0)
            {
                GUI.Label(
                    Tools.ScaledRect(
                        info.priceRect.x,
                        info.priceRect.y + padding,
                        info.priceRect.width,
                        info.priceRect.height),
                    string.Format("${0:0.00}", Price),
                    priceCustomStyle);
            }
            else
            {
                GUI.DrawTexture(
                    Tools.ScaledRect(
                        info.priceRect.x + info.priceRect.width * 0.5f,
                        info.priceRect.y + padding,
                        info.priceRect.width * 0.5f,
                        info.priceRect.height * 2),
                    MenuSkin.customStyles[18].normal.background);
            }
        }
    }

    /// <summary>
    /// Serializable so that the inspector can edit these layout rects. Each rect is in the same
    /// coordinate space that DisplayButton passes to Tools.ScaledRect.
    /// </summary>
    [Serializable]
    public class BottlesButtonInfo : MenuListButton.ButtonInfo
    {
        public Rect iconRect = new Rect();
        public Rect bottlesRect = new Rect();
        public Rect priceRect = new Rect();
        public Font priceFont;
        public Rect iconPadding = new Rect();
        public Rect buyButtonRect = new Rect();
        public Rect descriptionRect = new Rect();
        public Rect bottlesIconRect = new Rect();
        public Texture2D bottlesIcon;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Gets the rows with the listed ids that are not bought. If that list is empty, nothing is
    /// drawn at all.
    /// </summary>
    private void DisplayContent(bool handleTap)
    {
        var totalHeight = 0f;
        var paidButtons = BottlesButton.Instance.GetNonBoughtButtonsById(new List<string> { UpgradeEverythingButtonId });
        if (paidButtons.Count != 0)
        {
            // The group starts 100 units down, passed through Tools.ScaleScalar, so the series
            // draws in coordinates local to the group.
            GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(totalHeight + 100), Screen.width,
                                    Screen.height));
             // DisplayButtonsSeries returns the height it used. Adding it to totalHeight would
             // place a later series below this one.
             totalHeight += GetComponent<MenuScreen>().DisplayButtonsSeries("Paid Coins", paidButtons, seriesInfo,
                                                                           handleTap);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// The header strip and back button are drawn in OnGUI, outside the MenuScreen pass.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = menuSkin;

        // Both header textures come from custom style 16: the full strip uses its normal
        // background and the inner panel its hover background.
        GUI.DrawTexture(Tools.ScaledRect(0, 0, 400, 55), GUI.skin.customStyles[16].normal.background);
        GUI.DrawTexture(Tools.ScaledRect(15, 15, 180, 45), GUI.skin.customStyles[16].hover.background);

        // Going back unchecks every row first, so no row is still highlighted when the screen is
        // opened again.
        if (AudioController.ButtonSound(Tools.ScaledRect(backButtonRect.x, backButtonRect.y, backButtonRect.width, backButtonRect.height, false, false), "Back", GUI.skin.customStyles[7]))
        {
            BottlesButton.Instance.UncheckAll();
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StoreMenu);
        }
    }

        /// <summary>
        /// Dispatches a row click by ButtonType. InAppPurchase rows start a billing purchase with
        /// the row's own product id.
        /// </summary>
        private void OnBottlesButtonClicked(BottlesButton button)
        {
            switch (button.ButtonType)
            {
                case BottlesButtonType.InAppPurchase:
                    BuyBottles(button.InAppPurchaseId);
                    break;
                case BottlesButtonType.SocialPromotion:
                    switch (button.Id)
                    {
                        case ShareOnFacebookButtonId:
                            break;

                        case ShareOnTwitterButtonId:
                            break;

                        case LikeOnFacebookButtonId:
                            break;

                        case FollowOnTwitterButtonId:
                            break;

                        case SubscribeOnYoutubeButtonId:
                            break;

                        case ReviewInAppStoreButtonId:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// The subscribe here and the unsubscribe in OnDisable are paired. A disabled menu receives
        /// no purchase events, and enabling it again does not add the handlers twice.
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

        /// <summary>
        /// The outcome is not returned here. It arrives later through the manager's
        /// purchaseSucceededEvent or purchaseFailedEvent.
        /// </summary>
        private void BuyBottles(string productId)
        {
            GoogleIAB.purchaseProduct(productId);
            Debug.Log("Purchase Product");
        }



        /// <summary>
        /// Bottles are credited only when the product id matches the upgrade id. Any other
        /// successful product still shows the success dialog, but nothing is added.
        /// </summary>
        void purchaseSucceededEvent(GooglePurchase purchase)
        {
            if (purchase.productId == UpgradeEverythingInAppPurchaseId)
            {
                AddBottlesToTotalBottlesCount(UpgradeEverythingBottlesQuantity);
            }

            GetComponent<MenuScreen>().ShowDialog(
                        "Purchase successful",
                        "The purchase was done successfully.",
                        MenuScreen.DialogInfo.DialogButtonsType.Ok,
                        null,
                        null,
                        null);
        }

        /// <summary>
        /// The error text and response code are not read, so every failure shows the same dialog.
        /// </summary>
        void purchaseFailedEvent(string error, int response)
        {
            GetComponent<MenuScreen>().ShowDialog(
                        "Purchase failed",
                        "The purchase failed.",
                        MenuScreen.DialogInfo.DialogButtonsType.Ok,
                        null,
                        null,
                        null);
        }

        /// <summary>
        /// Adds the count through the StatsController singleton, which has to exist when a purchase
        /// succeeds.
        /// </summary>
        private static void AddBottlesToTotalBottlesCount(int addBottleCount)
        {
            StatsController.Instance.BuyBottleOnStore(addBottleCount);
        }

        private static void MarkButtonAsBought(string buttonId)
        {
            foreach (var button in BottlesButton.Instance.Buttons)
            {
                if (button.Id == buttonId)
                {
                    Debug.Log(button.Id);
                    button.IsBought = true;
                    PlayerPrefs.SetInt(button.Id + IsBoughtPlayerPrefsPostfix, 1);
                }
            }
        }
}
