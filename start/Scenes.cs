/*
 * Registers one builder per scene index with Player, and the menu builder serves both 0 and 1.
 * Each builder creates its scene's GameObjects, adds the game's components and sets their public
 * fields. Small helpers make named 1 x 1 textures, styles, parented children, prefabs and menu
 * screens, so every asset a script sees is a placeholder known only by its name. Scripts are wired
 * to each other only through the fields set here, such as the menu controller's screens or
 * GameController's texts. Engine.Load holds Awake and OnEnable back while a builder runs, so every
 * field is set before any script receives a message.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code from its real classes, as the engine's scene files would: scenes
/// 0 and 1 are the menu, scene 2 the game. The art is blank placeholders; the layout is plain, on a
/// 640 x 960 design screen, with every button where it can be pressed.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Scenes 0 and 1 get the same builder, so loading either one builds a fresh copy of the
        // menu.
        Player.AddScene(0, BuildMenu);
        Player.AddScene(1, BuildMenu);
        Player.AddScene(2, BuildGame);
    }

    private static Texture2D Art(string name)
    {
        // A 1 x 1 texture that carries nothing but its name.
        return new Texture2D(1, 1) { name = name };
    }

    private static GUISkin Skin(string name)
    {
        // The as cast gives null when the loaded asset is not a GUISkin, and that null is passed
        // on to the menu fields unchanged.
        return Resources.Load(name) as GUISkin;
    }

    private static GUIStyle Style(string background)
    {
        // The nested initializer sets background on the GUIStyle's existing normal state rather
        // than assigning a new one, so it relies on normal being non-null after construction.
        return new GUIStyle { normal = { background = Art(background) } };
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        // The position is set after parenting, so it is taken as an offset from the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    private static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        // Handed to Player.Prefab straight away; components added to the returned object
        // afterwards, such as Building or TerrainPart, belong to the prefab.
        Player.Prefab(prefab);
        return prefab;
    }

    private static MenuScreen Screen(string name, GUISkin skin, float scrollHeight = 0)
    {
        var screen = new GameObject(name).AddComponent<MenuScreen>();
        screen.menuSkin = skin;
        screen.background = Art(name + "Background");
        // On the 640 x 960 design screen the scroll view runs from y 80 to 840, leaving the bottom
        // band for back buttons, which sit at y 860 or 870 with height 70.
        screen.scrollViewRect = new Rect(0, 80, 640, 760);
        // Zero unless a height is given; only the two stores pass one, 1700.
        screen.scrollHeight = scrollHeight;
        screen.scrollSmoothness = 5;
        return screen;
    }

    #region Menu scene
    private static void BuildMenu()
    {
        GUISkin skin = Skin("DM_GUI_Menu_Skin");
        GUISkin inGameSkin = Skin("DM_GUI_In-Game_Menu_Skin");

        var controllers = new GameObject("Controllers");
        controllers.AddComponent<StatsController>();
        // The AudioSource is added before AudioController on the same object, and Engine.Load
        // sends Awake to components in the order they were added.
        controllers.AddComponent<AudioSource>();
        controllers.AddComponent<AudioController>().ButtonsSound = new AudioClip { name = "ButtonClick" };
        controllers.AddComponent<InputController>();
        // Each menu screen built below is stored in one of this component's fields.
        var select = controllers.AddComponent<SelectModeSceneController>();
        controllers.AddComponent<FontsController>();

        // Each screen is its own GameObject holding a MenuScreen, and the matching controller is
        // added to that same object.
        select.mainMenu = Screen("MainMenu", skin);
        select.mainMenu.clouds.Add(new MenuScreen.MenuCloud { image = Art("Cloud"), speed = 0.05f, startingPos = new Vector2(0.1f, 0.85f) });
        select.mainMenu.clouds.Add(new MenuScreen.MenuCloud { image = Art("Cloud"), speed = 0.03f, startingPos = new Vector2(0.6f, 0.75f) });
        select.mainMenu.cloudsSize = 0.2f;
        var mainMenu = select.mainMenu.gameObject.AddComponent<MainMenuController>();
        mainMenu.menuSkin = skin;
        mainMenu.buttonsSize = new Vector2(300, 80);
        mainMenu.buttonsPos = new Vector2(0, 400);
        mainMenu.buttonsPosHorizontal = new Vector2(-160, 760);
        mainMenu.buttonsPaddingX = 160;
        mainMenu.buttonsPaddingY = 100;
        mainMenu.loadingBgTexture = Art("LoadingBackground");

        select.locationMenu = Screen("LocationMenu", skin);
        var locationMenu = select.locationMenu.gameObject.AddComponent<LocationMenuController>();
        locationMenu.locationsTextures = new List<Texture2D> { Art("NormalLocation"), Art("SurvivalLocation") };
        locationMenu.locationsSize = new Vector2(400, 250);
        locationMenu.locationsPadding = new Rect(0, 50, 0, 0);
        locationMenu.startPosition = new Vector2(0, 100);
        locationMenu.lockTexture = Art("Lock");
        // The centre of this rect, (200, 125), is the centre of a 400 x 250 location picture.
        locationMenu.lockedRect = new Rect(150, 75, 100, 100);
        locationMenu.menuSkin = skin;
        locationMenu.noBordersSkin = skin;
        locationMenu.buttonBackRect = new Rect(20, 860, 150, 70);

        select.storeMenu = Screen("StoreMenu", skin, 1700);
        // Both stores get the same layout through LayOutStore and differ only in their controller
        // type and banner texture.
        LayOutStore(select.storeMenu.gameObject.AddComponent<StoreMenuController>(), skin, inGameSkin, "UpgradeBanner");
        select.storeMenuOnPlay = Screen("StoreMenuOnPlay", skin, 1700);
        LayOutStore(select.storeMenuOnPlay.gameObject.AddComponent<StoreMenuControllerOnPlay>(), skin, inGameSkin, "PlayBanner");

        select.bottlesMenu = Screen("BottlesMenu", skin);
        var bottles = select.bottlesMenu.gameObject.AddComponent<BottlesMenuController>();
        bottles.menuSkin = skin;
        bottles.optionsSkin = skin;
        bottles.inGameSkin = inGameSkin;
        bottles.buttonBackground = Art("CoinsRow");
        bottles.buttonsInfo.backgroundRect = new Rect(0, 0, 600, 130);
        // The buy button starts at x 470 and is 130 wide, so it ends at 600, the right edge of the
        // row background.
        bottles.buttonsInfo.buyButtonRect = new Rect(470, 20, 130, 60);
        bottles.buttonsInfo.iconRect = new Rect(40, 20, 90, 90);
        bottles.buttonsInfo.iconPadding = new Rect(0, 0, 10, 0);
        bottles.buttonsInfo.nameRect = new Rect(40, 10, 300, 50);
        bottles.buttonsInfo.descriptionRect = new Rect(150, 100, 600, 30);
        bottles.buttonsInfo.bottlesIconRect = new Rect(150, 70, 30, 30);
        bottles.buttonsInfo.bottlesIcon = Art("Coin");
        bottles.buttonsInfo.bottlesRect = new Rect(190, 65, 150, 40);
        bottles.buttonsInfo.priceRect = new Rect(470, 90, 130, 30);
        bottles.seriesInfo.labelRect = new Rect(0, 0, 640, 60);
        bottles.seriesInfo.labelBottomPadding = 70;
        bottles.seriesInfo.labelTopPadding = 100;
        bottles.seriesInfo.buttonsPadding = new Rect(0, 0, 0, 150);
        // The back button here and in the stores sits at y 870; the location, stats and options
        // screens use 860.
        bottles.backButtonRect = new Rect(20, 870, 150, 70);

        select.statsMenu = Screen("StatsMenu", skin);
        var stats = select.statsMenu.gameObject.AddComponent<StatsMenuController>();
        stats.menuSkin = skin;
        // x 160 with width 320 centres the stats in the 640-wide screen (160 + 320 + 160);
        // statsPadding is 320 across and 80 down.
        stats.statsRect = new Rect(160, 200, 320, 60);
        stats.statsPadding = new Vector2(320, 80);
        stats.buttonBackRect = new Rect(20, 860, 150, 70);

        select.optionsMenu = Screen("OptionsMenu", skin);
        var options = select.optionsMenu.gameObject.AddComponent<OptionsMenuController>();
        options.menuSkin = skin;
        options.cameraButtonRect = new Rect(0, 300, 400, 90);
        options.buttonBackRect = new Rect(20, 860, 150, 70);
    }

    /// <summary>
    /// The store and the store on Play declare the same fields each, so they are laid out through
    /// dynamic.
    /// </summary>
    private static void LayOutStore(dynamic store, GUISkin skin, GUISkin inGameSkin, string banner)
    {
        // Member names are bound at run time, so a name the controller does not declare throws
        // RuntimeBinderException when the menu is built, not at compile time.
        store.menuSkin = skin;
        store.inGameSkin = inGameSkin;
        store.optionsSkin = skin;
        store.bottlesRect = new Rect(90, 10, 250, 50);
        store.bottlesIconRect = new Rect(30, 10, 50, 50);
        store.getBottlesButtonRect = new Rect(420, 10, 200, 50);
        store.backButtonRect = new Rect(20, 870, 150, 70);
        store.bannerRect = new Rect(200, 860, 420, 90);
        store.labelsRect = new Rect(0, 0, 640, 60);
        // The plain and checked rows differ only in height, 130 against 200, and in the
        // description position that follows from it.
        LayOutStoreRow(store.buttonsInfo, 130);
        LayOutStoreRow(store.buttonsCheckedInfo, 200);
        store.labelsTopPadding = 180f;
        store.labelsBottomPadding = 70f;
        store.buttonsPadding = 150f;
        store.buttonBackground = Art("StoreRow");
        store.bottleIcon = Art("Coin");
        store.levelIconOn = Art("LevelOn");
        store.levelIconOff = Art("LevelOff");
        // The banner name, UpgradeBanner or PlayBanner, becomes the normal background of the
        // store's own style.
        store.customGUIStyle = Style(banner);
    }

    /// <summary>
    /// A checked row is taller, with its description at the bottom.
    /// </summary>
    private static void LayOutStoreRow(dynamic info, float height)
    {
        info.backgroundRect = new Rect(0, 0, 600, height);
        info.buyButtonRect = new Rect(470, 30, 130, 60);
        info.iconRect = new Rect(40, 20, 90, 90);
        info.nameRect = new Rect(150, 10, 300, 50);
        info.bottlesRect = new Rect(300, 70, 150, 40);
        info.bottleIconRect = new Rect(455, 75, 30, 30);
        info.levelIconRect = new Rect(150, 75, 20, 20);
        info.levelIconPaddingX = 25f;
        // Example: height 130 puts the description at y 100 and height 200 at y 170; being 30
        // high, each ends at the row's bottom edge.
        info.descriptionRect = new Rect(150, height - 30, 800, 30);
    }
    #endregion

    #region Game scene
    private static void BuildGame()
    {
        // Only the menu skin is loaded here; the pause and death screens and UIController all
        // share it.
        GUISkin skin = Skin("DM_GUI_Menu_Skin");

        var controllers = new GameObject("Controllers");
        controllers.AddComponent<StatsController>();
        controllers.AddComponent<AudioSource>();
        controllers.AddComponent<AudioController>();
        // ObjectsPool is among the controllers only in this scene, not in the menu.
        controllers.AddComponent<ObjectsPool>();

        // One Properties object holds the sound, skybox, character, hindrance, item and
        // environment settings as separate components.
        var properties = new GameObject("Properties");
        var sounds = properties.AddComponent<SoundsProperties>();
        sounds.sceneMusicNormal = new AudioClip { name = "NormalMusic" };
        sounds.sceneMusicSurvival = new AudioClip { name = "SurvivalMusic" };
        sounds.buttonsSound = new AudioClip { name = "ButtonClick" };
        var skyboxes = properties.AddComponent<SkyboxesProperties>();
        skyboxes.normalSkybox = new Material { name = "NormalSky" };
        skyboxes.survivalSkybox = new Material { name = "SurvivalSky" };
        var characters = properties.AddComponent<CharactersProperties>();
        characters.TheFatDragonAnimation = Prefab("TheFatDragon");
        characters.HoverBoardAnimation = Prefab("HoverBoard");
        characters.StolenCapeAnimation = Prefab("StolenCape");
        characters.UFOFromPlutoAnimation = Prefab("UFOFromPluto");
        characters.RoosterAnimation = Prefab("Rooster");
        // Barrel and Car are the hindrances; Bottle, under items, is also an Obstacle component on
        // its own prefab.
        properties.AddComponent<HidrancesProperties>().obstacles = new List<Obstacle> { Prefab("Barrel").AddComponent<Obstacle>(), Prefab("Car").AddComponent<Obstacle>() };
        properties.AddComponent<ItemsProperties>().obstacles = new List<Obstacle> { Prefab("Bottle").AddComponent<Obstacle>() };
        properties.AddComponent<EnvironmentProperties>().environments = new List<BuildingsController.Environment>
        {
            Environment(BuildingsController.Environment.EnvironmentType.Town, Building.BuildingType.Town, 3, 10, 2, false),
            Environment(BuildingsController.Environment.EnvironmentType.RiseField, Building.BuildingType.Risefield, 2, 8, 3, true),
            Environment(BuildingsController.Environment.EnvironmentType.Mountains, Building.BuildingType.Mountain, 9, 20, 2, true)
        };

        var player = new GameObject("Player");
        // Person stands 1.8 above the Player's origin and carries the person camera; the following
        // camera sits 4 up and 8 back from Player, not from Person.
        var person = Child("Person", player, new Vector3(0, 1.8f, 0));
        var personController = player.AddComponent<PersonController>();
        personController.Person = person.transform;
        personController.personCamera = Child("PersonCamera", person, Vector3.zero).AddComponent<Camera>();
        personController.followingCamera = Child("FollowingCamera", player, new Vector3(0, 4, -8)).AddComponent<Camera>();
        personController.Character = Child("Character", player, Vector3.zero).transform;
        // Holder is an empty child of Character, and nothing here keeps a reference to it.
        Child("Holder", personController.Character.gameObject, Vector3.zero);
        personController.speed = 20;
        personController.drinkConsumption = 0.05f;
        var grass = player.AddComponent<GrassTerrainController>();
        // The Renderer goes on the Grass child, and the controller receives that child's
        // transform.
        grass.grass = Child("Grass", player, Vector3.zero).AddComponent<Renderer>().transform;
        grass.offsetCoefficient = 0.1f;

        // The Billboards parent is created inline; only its Billboard child, at (6, 3, 40), gets
        // LookAtCamera.
        Child("Billboard", new GameObject("Billboards"), new Vector3(6, 3, 40)).AddComponent<LookAtCamera>();

        new GameObject("Buildings").AddComponent<BuildingsController>();
        var obstacles = new GameObject("Obstacles").AddComponent<ObstaclesController>();
        obstacles.startAtPart = 10;
        obstacles.minGap = 4;
        obstacles.maxGap = 9;
        obstacles.tutorialGap = 10;
        obstacles.hindranceChance = 0.3f;
        obstacles.poolCount = 8;
        var terrain = new GameObject("Terrain").AddComponent<TerrainController>();
        // Road is straight and Crossing is not; Part gives both a length of 5.
        terrain.parts = new List<TerrainPart> { Part("Road", true), Part("Crossing", false) };
        terrain.aheadDistance = 100;

        var ui = new GameObject("UI");
        var inGame = Child("InGame", ui, Vector3.zero);
        var countdown = Child("Countdown", inGame, new Vector3(0.5f, 0.5f, 0)).AddComponent<GUITexture>();
        // The countdown is disabled while the scene is still being built, so Engine.Load later
        // finds it not live and sends it no OnEnable.
        countdown.enabled = false;
        foreach (string name in new[] { "Pause", "DeathScreen" })
        {
            // Pause and DeathScreen are plain MenuScreens under UI, with backgrounds named after
            // them, such as PauseBackground; unlike Screen, these get no scroll rect or
            // smoothness.
            var screen = Child(name, ui, Vector3.zero).AddComponent<MenuScreen>();
            screen.menuSkin = skin;
            screen.background = Art(name + "Background");
        }
        // UIController goes on the UI object only after its children exist.
        var uiController = ui.AddComponent<UIController>();
        uiController.menuSkin = skin;
        uiController.pauseButtonRect = new Rect(530, 20, 90, 90);
        uiController.scoreRect = new Rect(0, 200, 400, 80);
        uiController.buttonsRect = new Rect(0, 400, 300, 90);
        uiController.buttonsPaddingY = 120;
        ui.AddComponent<FontsController>();

        var game = new GameObject("Game").AddComponent<GameController>();
        game.timeScale = 1;
        // Positions are given as viewport fractions: the score is at (0.05, 0.95) and each later
        // line sits 0.07 lower.
        game.scoreText = Text("ScoreText", inGame, new Vector3(0.05f, 0.95f, 0));
        game.multiplierText = Text("MultiplierText", inGame, new Vector3(0.05f, 0.88f, 0));
        // Same x and y as the multiplier text; only z differs, -1 against 0.
        game.multiplierOutlineText = Text("MultiplierOutlineText", inGame, new Vector3(0.05f, 0.88f, -1));
        game.bottlesText = Text("BottlesText", inGame, new Vector3(0.05f, 0.81f, 0));
        // The countdown texture built disabled above is handed to GameController.
        game.countdownTexture = countdown;
    }

    private static GUIText Text(string name, GameObject parent, Vector3 viewportPosition)
    {
        // viewportPosition becomes the new child's localPosition under the given parent.
        return Child(name, parent, viewportPosition).AddComponent<GUIText>();
    }

    private static TerrainPart Part(string name, bool isStraight)
    {
        var part = Prefab(name).AddComponent<TerrainPart>();
        part.length = 5;
        part.isStraight = isStraight;
        return part;
    }

    /// <summary>
    /// An environment with count building prefabs (every other one kept off the left side, every
    /// third one turned when on the left), its skyboxes and four lights.
    /// </summary>
    private static BuildingsController.Environment Environment(BuildingsController.Environment.EnvironmentType type,
        Building.BuildingType buildingType, int count, int length, float period, bool straightRoad)
    {
        // xDistance is 8 for every environment; the three materials are named from the type, such
        // as MountainsSky for Mountains; the field lenght takes the length argument.
        var environment = new BuildingsController.Environment
        {
            Type = type,
            buildings = new List<Building>(),
            lenght = length,
            period = period,
            xDistance = 8,
            RedCarpetBackground = new Material { name = type + "RedCarpetSky" },
            RedeoDriveBackground = new Material { name = type + "Sky" },
            WalkOfFameBackground = new Material { name = type + "WalkOfFameSky" },
            straightRoad = straightRoad
        };

        // Runs count times, so Town gets 3 buildings, RiseField 2 and Mountains 9.
        for (int i = 0; i != count; i++)
        {
            // Names follow the type and index, such as TownBuilding0, so prefab names stay
            // distinct across environments.
            var building = Prefab(type + "Building" + i).AddComponent<Building>();
            building.buildingType = buildingType;
            building.length = 4;
            // Example, count 3: building 0 has noLeft false and rotateLeft true, building 1 has
            // noLeft true and rotateLeft false, and building 2 has both false.
            building.noLeft = i % 2 == 1;
            building.rotateLeft = i % 3 == 0;
            environment.buildings.Add(building);
        }

        // One parent per environment, such as TownLights, holds the four lights, all at its
        // origin.
        var lights = new GameObject(type + "Lights");
        environment.Light_1 = Child("Light_1", lights, Vector3.zero).AddComponent<Light>();
        environment.Light_2 = Child("Light_2", lights, Vector3.zero).AddComponent<Light>();
        environment.Light_3 = Child("Light_3", lights, Vector3.zero).AddComponent<Light>();
        environment.Light_Right = Child("Light_Right", lights, Vector3.zero).AddComponent<Light>();
        return environment;
    }
    #endregion
}
