/*
 * Runs the store screen. It lists nine store items as buttons: four upgradable power-ups, four
 * vehicles and one unlockable mode. It also draws the header with the bottle total and handles
 * buying with in-game bottles or through a Google Play purchase. Start builds the shared
 * StoreButton list, copies the Inspector skins and textures into each button, and subscribes to
 * the buy and select events of each button; MenuScreen then calls DisplayContent on each
 * scroll-view pass to draw them in three stacked groups. Purchases spend bottles through
 * StatsController and store levels, prices, bought flags and the chosen vehicle in PlayerPrefs,
 * under keys made from a button Id plus a postfix, which InitButtons reads back on the next start.
 * Billing callbacks stay attached only while the component is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A script to control the GUI of the "Play" store menu.
/// </summary>
public class StoreMenuControllerOnPlay : MonoBehaviour
{
	/// <summary>
	/// These Ids identify the buttons for GetButtonsById and also prefix their PlayerPrefs keys, so
	/// renaming one orphans the saved progress stored under the old key.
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
	/// Only a purchase with this product id gets the bottle grant and the upgrade in
	/// purchaseSucceededEvent; any other successful product only shows the success dialog.
	/// </summary>
	static string UpgradeEverythingInAppPurchaseId = "android.test.purchased";
	static string[] InAppPurchaseIds = new string[]{UpgradeEverythingInAppPurchaseId};
	/// <summary>
	/// Number of bottles credited once for a successful purchase of the product above.
	/// </summary>
	private const int UpgradeEverythingBottlesQuantity = 300000;
	
	/// <summary>
	/// Each postfix is appended to a button Id to form a PlayerPrefs key, e.g. WormHoleButtonId +
	/// LevelPlayerPrefsPostfix gives "WormHoleLevel", the same literal key InitButtons reads.
	/// </summary>
	public const string LevelPlayerPrefsPostfix = "Level";
	public const string BottlesCountPlayerPrefsPostfix = "BottlesCount";
	public const string IsBoughtPlayerPrefsPostfix = "IsBought";
	
	/// <summary>
	/// Holds the selected vehicle as its enum value cast to int; InitButtons treats a missing key
	/// as TheFatDragon.
	/// </summary>
	public const string PlayerVehicleKey = "PlayerVehicle";
	
	/// <summary>
	/// Power-ups go from level 0 to this value, and DisplayButton draws this many level pips.
	/// </summary>
	public const int MaxPowerUpLevel = 5;
	/// <summary>
	/// Price to go from level n to n+1 sits at index n. Index 0 is the default price of a fresh
	/// power-up, and indexes 1–4 are written after upgrades to levels 1–4. No price is read at
	/// level 5, because reaching it marks the item bought instead.
	/// </summary>
	static readonly int[] PowerUpUpgradePrices = new int[]{1000, 3000, 8000, 10000, 15000};

	public GUISkin menuSkin, inGameSkin, optionsSkin;
	public Font bottlesFont, buttonNameFont, descriptionFont;
	/// <summary>
	/// Layout rectangles for the header and top-level buttons, in unscaled units passed through
	/// Tools.ScaleRect or Tools.ScaledRect before drawing.
	/// </summary>
	public Rect bottlesRect, bottlesIconRect, getBottlesButtonRect, backButtonRect, bannerRect;
	public Rect labelsRect;
	/// <summary>
	/// Layouts copied to every button; DisplayButton uses buttonsCheckedInfo while a button is
	/// checked and buttonsInfo otherwise.
	/// </summary>
	public StoreButtonInfo buttonsInfo, buttonsCheckedInfo;
	public float labelsTopPadding, labelsBottomPadding, buttonsPadding;
	public Texture2D buttonBackground, iconBackground, bottleIcon, levelIconOn, levelIconOff;
	public GUIStyle customGUIStyle;

	/// <summary>
	/// Determines if a player vehicle is bought by the specified vehicle type.
	/// </summary>
	/// <returns><c>true</c> if is player vehicle is bought; otherwise, <c>false</c>.</returns>
	/// <param name="vehicle">Vehicle.</param>
	public static bool IsVehicleBought(PersonController.PlayerVehicle vehicle)
	{
		// Stays null for any vehicle not listed below, such as TheFatDragon or None.
		string id = null;
		
		switch (vehicle)
		{
			case PersonController.PlayerVehicle.HoverBoard:
				id = HoverBoardButtonId;
				break;
			case PersonController.PlayerVehicle.StolenCape:
				id = StolenCapeButtonId;
				break;
			case PersonController.PlayerVehicle.UFOFromPluto:
				id = UFOFromPlutoButtonId;
				break;
				// No default.
		}
		
		// Vehicles without a stored bought flag count as owned, so the default vehicle never needs
		// buying.
		if (id == null)
		{
			return true;
		}
		
		// Reads the same key MarkItemAsBought writes, e.g. "StolenCapeIsBought"; a missing key
		// reads as 0, meaning not bought.
		return PlayerPrefs.GetInt(id + IsBoughtPlayerPrefsPostfix) != 0;
	}
	#region Monobehaviour
	#region Initialization
	/// <summary>
	/// Initializes this instance.
	/// </summary>
	void Start()
	{
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		// Billing must be initialised before BuyBottles can call purchaseProduct.
		GoogleIAB.init(key);
		// MenuScreen calls DisplayContent for the scrollable area and passes handleTap through to
		// each button.
		this.gameObject.GetComponent<MenuScreen>().OnScrollViewGUI += DisplayContent;
		// InitButtons must run before the loop below, since it creates StoreButton.Instance and
		// its Buttons list.
		StoreButton.InitButtons();
		
		foreach (StoreButton button in StoreButton.Instance.Buttons)
		{
			button.ButtonBackground = this.buttonBackground;
			button.MenuSkin = this.menuSkin;
			button.Info = this.buttonsInfo;
			button.CheckedInfo = this.buttonsCheckedInfo;
			button.OptionsSkin = this.optionsSkin;
			button.InGameSkin = this.inGameSkin;
			button.ButtonNameFont = this.buttonNameFont;
			button.DescriptionFont = this.descriptionFont;
			button.IconBackground = this.iconBackground;
			button.BottleIcon = this.bottleIcon;
			button.LevelIconOn = this.levelIconOn;
			button.LevelIconOff = this.levelIconOff;
			
			// Handlers are added per button, so calling Start again would attach them twice and
			// double every purchase.
			button.OnBuyButtonClicked += OnBuyButtonClicked;
			button.OnStoreItemSelected += OnStoreItemSelected;
		}
	}
	/// <summary>
	/// OnEnable this instance.
	/// </summary>
	void OnEnable()
	{
		// Subscribing here and removing in OnDisable keeps billing results from reaching a
		// disabled store.
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}
	/// <summary>
	/// OnDisable this instance.
	/// </summary>
	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;	
	}
	#endregion Initialization
	#region Monobehaviour_Inherited
	/// <summary>
	/// Called once per frame.
	/// </summary>
	void Update()
	{
	}
	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	void OnGUI()
	{
		// A transparent button over the banner area that switches to the location menu when
		// tapped.
		if (AudioController.ButtonSound(Tools.ScaledRect(bannerRect.x, bannerRect.y, bannerRect.width, bannerRect.height), string.Empty, customGUIStyle))
		{
			SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.LocationMenu);
		}
	
		// Later draws in this method take their styles from the menu skin.
		GUI.skin = this.menuSkin;
		GUI.DrawTexture(Tools.ScaledRect(0, 0, 400, 55, true), GUI.skin.customStyles[16].normal.background);
		GUI.DrawTexture(Tools.ScaledRect(15, 15, 180, 45, true), GUI.skin.customStyles[16].hover.background);
		GUIStyle bottlesLabelStyle = new GUIStyle()
		{font = this.bottlesFont, fontSize = 50, alignment = TextAnchor.MiddleLeft, normal = {textColor = Color.white}};
		// Formats the total with group separators, e.g. 25000 shows as "25,000" under a culture
		// that uses commas.
		GUI.Label(Tools.ScaleRect(this.bottlesRect), string.Format("{0:N0}", StatsController.Instance.TotalBottles), bottlesLabelStyle);
		GUIStyle iconStyle = new GUIStyle()
		{normal = {background = this.bottleIcon}};
		// The bottle icon is drawn as a button only to show its texture; its result is ignored.
		AudioController.ButtonSound(Tools.ScaleRect(this.bottlesIconRect), string.Empty, iconStyle);

		if (AudioController.ButtonSound(Tools.ScaleRect(this.getBottlesButtonRect),"Buy Coins", bottlesLabelStyle))
		{
			SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.BottlesMenu);
		}
		if (AudioController.ButtonSound(Tools.ScaledRect(this.backButtonRect.x, this.backButtonRect.y,
			this.backButtonRect.width, this.backButtonRect.height),
			"Back", menuSkin.customStyles[7]))
		{
			// Go back.	
			StoreButton.Instance.UncheckAll();
			SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
		}
	}
	#endregion Monobehaviour_Inherited

	/// <summary>
	/// Draws the three item groups one under another. Each group starts at the current offsetY,
	/// scaled to the screen, and after each series the value returned by DisplayButtonsSeries is
	/// added to offsetY. The group order here is the order the sections appear on screen.
	/// </summary>
	private void DisplayContent(bool handleTap)
	{
		// Starts at 0, so the first group sits at the top of the scroll area.
		float offsetY = 0;
		
		GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width,
			Screen.height));
		
		// One layout is shared by all three series; only the title and the button list differ.
		MenuScreen.ButtonsSeriesInfo seriesInfo = new MenuScreen.ButtonsSeriesInfo()
		{
			buttonsPadding = new Rect(0, 0, 0, this.buttonsPadding), 
			labelBottomPadding = this.labelsBottomPadding,
			labelTopPadding = this.labelsTopPadding,
			labelRect = this.labelsRect
		};
		
		List<string> buttonIdList = new List<string>
		{
			GoldenStaffButtonId, WormHoleButtonId, WineBoosterButtonId, TigerClawButtonId
		};
		
		offsetY += this.gameObject.GetComponent<MenuScreen>().DisplayButtonsSeries("Powerups", 
			StoreButton.Instance.GetButtonsById(buttonIdList), seriesInfo, handleTap);
		
		GUI.EndGroup();
		
		GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width,
			Screen.height));
		
		buttonIdList = new List<string>
		{
			TheFatDragonButtonId, HoverBoardButtonId, StolenCapeButtonId, UFOFromPlutoButtonId
		};
		
		offsetY += this.gameObject.GetComponent<MenuScreen>().DisplayButtonsSeries("Runners & Lives",
			StoreButton.Instance.GetButtonsById(buttonIdList), seriesInfo, handleTap);
		
		GUI.EndGroup();
		
		GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(offsetY), Screen.width,
			Screen.height));
		
		buttonIdList = new List<string>
		{
			SurvivalModeButtonId
		};
		
		offsetY += this.gameObject.GetComponent<MenuScreen>().DisplayButtonsSeries("Unlock Levels", 
			StoreButton.Instance.GetButtonsById(buttonIdList), seriesInfo, handleTap);
		
		GUI.EndGroup();
	}
		
	/// <summary>
	/// Sends a buy click to the handler for the item type. A type with no case here does nothing.
	/// </summary>
	private void OnBuyButtonClicked(StoreButton button)
	{
		switch(button.ButtonType)
		{
			case StoreMenuButtonType.PowerUp:
				this.OnUpgradePowerUpButtonClicked(button);
				Dictionary<string, string> powerUpEvent = new Dictionary<string, string>();
				powerUpEvent.Add("Power up", button.Name);
				powerUpEvent.Add(LevelPlayerPrefsPostfix, button.Level.ToString());
				break;
			case StoreMenuButtonType.Vehicle:
				this.OnBuyVehicleButtonClicked(button);
				Dictionary<string, string> vehicleEvent = new Dictionary<string, string>();
				vehicleEvent.Add("Vehicle", button.Name);
				break;
			case StoreMenuButtonType.Location:
				this.OnBuyLocationButtonClicked(button);
				Dictionary<string, string> locationEvent = new Dictionary<string, string>();
				locationEvent.Add("Location", button.Name);
				break;
				// No default.
		}
	}
	
	/// <summary>
	/// Upgrades a power-up by one level when the player can pay. Example: at level 0 with price
	/// 1000, a successful spend raises the level to 1 and saves it, then sets and saves the next
	/// price, PowerUpUpgradePrices[1] = 3000. At level 4 the upgrade reaches 5, so the item is
	/// marked bought and its achievement is reported instead of loading a new price. A button
	/// already at the max level ignores clicks.
	/// </summary>
	private void OnUpgradePowerUpButtonClicked(StoreButton button)
	{
		if (button.Level < MaxPowerUpLevel)
		{
			Debug.Log("Distract coins:" + button.BottlesCount);
			// The spend and the level change happen only when this call returns true; on false
			// nothing is saved and a dialog is shown.
			if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
			{
				button.Level++;
				PlayerPrefs.SetInt(button.Id + LevelPlayerPrefsPostfix, button.Level);
				// Updates the in-game power-up duration right away, so the new level takes effect
				// without a restart.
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
				this.gameObject.GetComponent<MenuScreen>().ShowDialog("Get Coins",
				"Sorry, you have too few gems to purchase the item.", 
				MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
			}
		}
	}
	
	/// <summary>
	/// Items with a null AchievementId, such as TheFatDragon and Survival Mode, report nothing.
	/// </summary>
	private static void ReportButtonAchievement(StoreButton button)
	{
		if (button.AchievementId != null)
		{
			AchievementsController.ReportAchievement(button.AchievementId);
		}
	}
	
	/// <summary>
	/// Buying a vehicle also makes it the active one and reports its achievement.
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
			this.gameObject.GetComponent<MenuScreen>().ShowDialog("Get Coins",
				"Sorry, you have too few coins to purchase the item.", 
				MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
		}
	}
	
	private void OnBuyLocationButtonClicked(StoreButton button)
	{
		// Unlocking a location only marks it bought; it does not select anything.
		if (StatsController.TakeBottleLikeGameCoins(button.BottlesCount))
		{
			MarkItemAsBought(button);
		}
		else
		{
			this.gameObject.GetComponent<MenuScreen>().ShowDialog("Get Coins",
				"Sorry, you have too few coins to purchase the item.", 
				MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
		}
	}

	/// <summary>
	/// Called when a bought item is tapped; only vehicles react, by becoming the active vehicle.
	/// </summary>
	static void OnStoreItemSelected(StoreButton button)
	{
		switch(button.ButtonType)
		{
			case StoreMenuButtonType.Vehicle:
				SelectPlayerVehicle(button);
				break;
				// No default.
		}
	}
	
	/// <summary>
	/// The stored 1 is read back by InitButtons through Convert.ToBoolean and by IsVehicleBought as
	/// non-zero. Unchecking all items collapses the opened item after the purchase.
	/// </summary>
	static void MarkItemAsBought(StoreButton button)
	{
		button.IsBought = true;
		PlayerPrefs.SetInt(button.Id + IsBoughtPlayerPrefsPostfix, 1);
		StoreButton.Instance.UncheckAll();
	}
	
	/// <summary>
	/// Clearing every selection before setting this one leaves exactly one item marked active.
	/// </summary>
	static void SelectPlayerVehicle(StoreButton button)
	{
		PlayerPrefs.SetInt(PlayerVehicleKey, (int)button.PlayerVehicle);
		StoreButton.Instance.UnselectAll();
		button.IsSelected = true;
	}
	
	/// <summary>
	/// Starts a Google Play purchase; the result comes back through purchaseSucceededEvent or
	/// purchaseFailedEvent.
	/// </summary>
	private void BuyBottles(string productId)
	{
		GoogleIAB.purchaseProduct (productId);
		Debug.Log("Purchase Product");
	}
	
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		// Grants bottles and the upgrade only for the known product id; other products still get
		// the success dialog below.
		if(purchase.productId == UpgradeEverythingInAppPurchaseId)
		{
			AddBottlesToTotalBottlesCount(UpgradeEverythingBottlesQuantity);
			StatsController.Instance.SetGameUpgradedToProVersion();
		}
			
		this.gameObject.GetComponent<MenuScreen>().ShowDialog("Purchase successful",
			"The purchase was done successfully.", 
			MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
	}

	/// <summary>
	/// Shows the same generic dialog whatever the error text or response code.
	/// </summary>
	void purchaseFailedEvent(string error, int response)
	{
		this.gameObject.GetComponent<MenuScreen>().ShowDialog("Purchase failed",
			"The purchase failed.", 
			MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, null);
	}

	static void AddBottlesToTotalBottlesCount(int addBottleCount)
	{
		StatsController.Instance.BuyBottleOnStore(addBottleCount);
	}

	#endregion Monobehaviour
	/// <summary>
	/// A store item drawn as a menu row. The StoreButton made in InitButtons also acts as a holder:
	/// its Buttons list contains the nine items, and the controller calls UncheckAll, UnselectAll
	/// and GetButtonsById on it. Each item raises OnBuyButtonClicked or OnStoreItemSelected back to
	/// the controller.
	/// </summary>
	private class StoreButton : MenuListButton
	{
		public delegate void StoreButtonEventsHandler(StoreButton button);

		/// <summary>
		/// Holder created by InitButtons; it is null until that runs.
		/// </summary>
		public static StoreButton Instance;
		
		public StoreMenuButtonType ButtonType { get; set; }
		public PersonController.PlayerVehicle PlayerVehicle { get; set; }
		public PowerUp.PowerUpType PowerUpType { get; set; }
		public int BottlesCount { get; set; }
		public int Level { get; set; }
		public string AchievementId { get; set; }
		public GUISkin OptionsSkin { get; set; }
		public GUISkin InGameSkin { get; set; }
		public Font DescriptionFont { get; set; }
		public Texture2D IconBackground { get; set; }
		public Texture2D Icon { get; set; }
		public Texture2D BottleIcon { get; set; }
		public Texture2D LevelIconOn { get; set; }
		public Texture2D LevelIconOff { get; set; }
		
		public static void InitButtons()
		{
			// Builds the item list from saved PlayerPrefs values. Items that have never been saved
			// start at level 0 with a price of PowerUpUpgradePrices[0], not bought. Vehicles and
			// the mode use Level -1 so DisplayButton skips level pips. TheFatDragon is always
			// bought and free, and is selected when no vehicle key exists.
			Instance = new StoreButton()
			{
				Buttons = new List<MenuListButton>() {
				new StoreButton()
				{
					// Every Id below must match one of the controller constants, since
					// GetButtonsById and the PlayerPrefs keys depend on it.
					Id = StoreMenuControllerOnPlay.GoldenStaffButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.WormHoleButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.WineBoosterButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.TigerClawButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.TheFatDragonButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.HoverBoardButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.StolenCapeButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.UFOFromPlutoButtonId,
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
				new StoreButton()
				{
					Id = StoreMenuControllerOnPlay.SurvivalModeButtonId,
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
					Icon = Resources.Load("UpgradeIcons/hotred-scooter") as Texture2D
				}
				}
			};
		}
		/// <summary>
		/// Raised from DisplayButton when the Buy button of an unbought item is tapped.
		/// </summary>
		public event StoreButtonEventsHandler OnBuyButtonClicked;
		/// <summary>
		/// Raised when a bought item's row is tapped while taps are being handled.
		/// </summary>
		public event StoreButtonEventsHandler OnStoreItemSelected;
				
		/// <summary>
		/// Draws one item row shifted down by padding, using the checked layout while the item is
		/// checked. The order of drawing matters. The empty buy button comes first and its result
		/// triggers the purchase; the row background follows and handles check and select; then a
		/// second buy button with "Buy" text shows over the background with its result ignored.
		/// Price, state text, pips and description come after.
		/// </summary>
		public override void DisplayButton(float padding,
			bool handleTap)
		{
			// Display the buy button.
			GUI.skin = this.MenuSkin;
			StoreButtonInfo info = this.IsChecked ? CheckedInfo as StoreButtonInfo : this.Info as StoreButtonInfo;
			
			GUIStyle btnStyle = new GUIStyle(this.OptionsSkin.customStyles[3])
			{
				font = this.ButtonNameFont, 
				padding = {top = 2}
			};
			
			// The Buy button is skipped once an item is bought, so bought items can't be bought
			// twice from here.
			if (!this.IsBought && AudioController.ButtonSound(Tools.ScaledRect(info.buyButtonRect.x, info.buyButtonRect.y + padding,
				info.buyButtonRect.width, info.buyButtonRect.height),
				string.Empty, btnStyle))
			{
				Debug.Log("Buy button '" + this.Name + "' clicked");
				if (this.OnBuyButtonClicked != null)
				{
					this.OnBuyButtonClicked(this);
				}
			}
			GUIStyle buttonStyle = new GUIStyle()
			{
				normal = {background = this.ButtonBackground}
			};
			// The background is always drawn, but a tap only counts when handleTap is true, so a
			// scroll that is not a tap does not check items.
			if (AudioController.ButtonSound(Tools.ScaledRect(info.backgroundRect.x, info.backgroundRect.y + padding,
				info.backgroundRect.width, info.backgroundRect.height, true),
				string.Empty, buttonStyle) && handleTap)
			{
				// Unchecking all first means at most one item is expanded at a time.
				Instance.UncheckAll();
				this.SetChecked(this);
				if (this.IsBought && this.OnStoreItemSelected != null)
				{
					this.OnStoreItemSelected(this);
				}
			}
			if (!this.IsBought)
			{
				AudioController.ButtonSound(Tools.ScaledRect(info.buyButtonRect.x, info.buyButtonRect.y + padding,
					info.buyButtonRect.width, info.buyButtonRect.height),
					"Buy", btnStyle);
			}
			
			// Display the icon.
			if (this.Icon != null)
			{
				GUIStyle iconStyle = new GUIStyle()
				{
					normal = {background = this.Icon}
				};
				AudioController.ButtonSound(Tools.ScaledRect(info.iconRect.x, info.iconRect.y + padding,
					info.iconRect.width, info.iconRect.height),
					string.Empty, iconStyle);
			}
			
			// Display the label.
			GUIStyle nameLabelStyle = new GUIStyle()
			{
				font = this.ButtonNameFont, 
				fontSize = 40, 
				alignment = TextAnchor.MiddleLeft, 
				normal = {textColor = Color.white}
			};
			GUI.Label(Tools.ScaledRect(info.nameRect.x, info.nameRect.y + padding, info.nameRect.width, info.nameRect.height), 
				this.Name, nameLabelStyle);

			GUIStyle bottlesLabelStyle = new GUIStyle()
			{
				font = this.InGameSkin.font, 
				fontSize = 40, 
				alignment = TextAnchor.MiddleRight, 
				normal = {textColor = this.IsBought ? Color.black : Color.yellow}
			};
			// An unbought item shows its price, e.g. "25,000", in yellow; a bought one shows
			// "Active" if it is the selected vehicle, otherwise "Bought", in black.
			string bottlesText;
			if (!this.IsBought)
			{
				bottlesText = string.Format("{0:N0}", this.BottlesCount);
			}
			else
			{
				if (this.IsSelected)
				{
					bottlesText = "Active";
				}
				else
				{
					bottlesText = "Bought";
				}
			}
			GUI.Label(Tools.ScaledRect(info.bottlesRect.x, info.bottlesRect.y + padding, info.bottlesRect.width, info.bottlesRect.height), 
				bottlesText, bottlesLabelStyle);
			if (!this.IsBought)
			{
				GUIStyle bottleIconStyle = new GUIStyle()
				{
					normal = {background = this.BottleIcon}
				};
				AudioController.ButtonSound(Tools.ScaledRect(info.bottleIconRect.x, info.bottleIconRect.y + padding,
					info.bottleIconRect.width, info.bottleIconRect.height),
					string.Empty, bottleIconStyle);
			}
			// Only power-ups have a level of 0 or more, so only they get pips.
			if (this.Level > -1)
			{
				// Draws MaxPowerUpLevel pips, and the ones with index below Level are lit; at
				// Level 2 pips 0 and 1 are on and 2 to 4 are off. Each pip moves right by i *
				// levelIconPaddingX.
				for (int i = 0; i != StoreMenuControllerOnPlay.MaxPowerUpLevel; i++)
				{
					GUIStyle levelIconStyle = new GUIStyle()
					{
						normal = {background = i <= this.Level - 1 ? this.LevelIconOn : this.LevelIconOff}
					};
					
					AudioController.ButtonSound(Tools.ScaledRect(info.levelIconRect.x + i * info.levelIconPaddingX, 
						info.levelIconRect.y + padding, info.levelIconRect.width, info.levelIconRect.height), 
						string.Empty, levelIconStyle);
				}
			}
			
			// Items with no level always show their description; power-ups show it only while
			// checked.
			if (this.Level == -1 || this.IsChecked)
			{
				// Display the text container;
				GUIStyle descriptionLabelStyle = new GUIStyle()
				{
					font = this.DescriptionFont, 
					fontSize = 20, 
					wordWrap = true, 
					alignment = TextAnchor.UpperLeft, 
					normal = {textColor = Color.white}
				};	
				// Items with no level use the description rectangle from the unchecked layout, so
				// their text stays in place when checked. The label width is half the rectangle.
				StoreButtonInfo currentInfo = this.Level == -1 ? Info as StoreButtonInfo : info;
				GUI.Label(Tools.ScaledRect(currentInfo.descriptionRect.x, currentInfo.descriptionRect.y + padding, 
					currentInfo.descriptionRect.width * 0.5f, currentInfo.descriptionRect.height), 
					this.Description, descriptionLabelStyle);
			}
		}
	}
	/// <summary>
	/// Serializable so the controller's buttonsInfo and buttonsCheckedInfo can be edited in the
	/// Inspector; DisplayButton offsets each rectangle's y by the row padding before scaling.
	/// </summary>
	[System.Serializable]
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
		/// Horizontal step between level pips, added once per pip index.
		/// </summary>
		public float levelIconPaddingX;
		public Rect buyButtonRect;
	}
	
	/// <summary>
	/// Defines the store menu button types.
	/// </summary>
	public enum StoreMenuButtonType
	{
		/// <summary>
		/// The button is a powerup.
		/// </summary>
		PowerUp,
		/// <summary>
		/// The button contains a vehicle.
		/// </summary>
		Vehicle,
		/// <summary>
		/// The button contains a location.
		/// </summary>
		Location
	}
}
