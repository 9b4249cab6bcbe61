/*
 * Drives the whole game through xUnit: each test calls Play.Launch, often starts a run with
 * Play.StartRun, moves time on with Player.Frame, Player.Wait and Play.WaitUntil, and taps
 * on-screen controls by their label with Play.Tap. Results are read from the controllers' static
 * Instance singletons, from PlayerPrefs and from the lines written to Player.Log, which is how
 * ads, planned obstacle sections and Debug.Break are seen. Private members of BuildingsController
 * are reached by reflection. Several tests raise GameController.Instance.timeScale so that what
 * they wait for comes sooner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using EnvironmentType = BuildingsController.Environment.EnvironmentType;

public class GameTests
{
    /// <summary>
    /// The runner's world z, which the tests use as the distance run along the road.
    /// </summary>
    private static float PersonZ
    {
        get { return PersonController.Instance.transform.position.z; }
    }

    private static List<int> OccupiedParts
    {
        get
        {
            // Returns the controller's own list, not a copy, so a caller that changes the
            // controller and then compares must first take a snapshot with ToList.
            return (List<int>)typeof(BuildingsController).GetField("occupiedParts", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(BuildingsController.Instance);
        }
    }

    /// <summary>
    /// The active copies of T standing on the laid road parts, with their parts.
    /// </summary>
    private static List<KeyValuePair<TerrainPart, T>> OnRoad<T>() where T : Component
    {
        var found = new List<KeyValuePair<TerrainPart, T>>();
        // Enumerating a Transform gives its direct children: the terrain's children are the laid
        // road parts and their children are what stands on them. A pair is kept only when both the
        // part and the child are active in the hierarchy.
        foreach (Transform part in TerrainController.Instance.transform)
        {
            foreach (Transform child in part)
            {
                if (part.gameObject.activeInHierarchy && child.gameObject.activeInHierarchy && child.GetComponent<T>() != null)
                {
                    found.Add(new KeyValuePair<TerrainPart, T>(part.GetComponent<TerrainPart>(), child.GetComponent<T>()));
                }
            }
        }
        return found;
    }

    private static List<string> Ads()
    {
        // Keeps the log lines that mention "interstitial" and returns the text before the first
        // colon of each, so a line of the form "X: ... interstitial ..." gives "X"; the tests
        // compare these names in order.
        return Player.Log.Where(line => line.Contains("interstitial")).Select(line => line.Split(':')[0]).ToList();
    }

    [Fact]
    public void RunStartsWithTheModeTheViewAndTheRunnerChosenInTheMenus()
    {
        Play.Launch();
        // The vehicle and camera are stored before the menu taps so that the run started by those
        // taps picks them up.
        PlayerPrefs.SetInt("PlayerVehicle", (int)PersonController.PlayerVehicle.UFOFromPluto);
        PlayerPrefs.SetInt("Camera", 1);
        Play.Tap("Play");
        Play.Tap("NormalLocation");
        // One more frame lets the level change asked for by the location tap take place before the
        // checks.
        Player.Frame();

        AudioSource music = AudioController.Instance.GetComponent<AudioSource>();
        Assert.Equal("NormalMusic", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(UIController.UIType.InGame, UIController.Instance.CurrentType);
        Assert.Same(PersonController.Instance.personCamera, GameController.ActiveCamera);
        Transform holder = PersonController.Instance.Character.FindChild("Holder");
        Assert.Equal(new[] { "UFOFromPluto(Clone)" }, holder.Cast<Transform>().Select(child => child.name));
        Assert.True(TerrainController.Instance.LastPart.IndexNumber > 0);
        Assert.Equal(0, StatsController.Instance.BottlesCount);

        // The survival location is tapped only after this pref is set; scene 0 is loaded again so
        // that Play and the location can be tapped anew.
        PlayerPrefs.SetInt("SurvivalModeIsBought", 1);
        Player.Load(0);
        Player.Frame();
        Play.Tap("Play");
        Play.Tap("SurvivalLocation");
        Player.Frame();
        Assert.Equal("SurvivalMusic", AudioController.Instance.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void RunMovesForwardScoresCollectsBottlesAndLaysTheRoadAhead()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        // Three times the speed, so that a bottle is reached within the 5 passed to WaitUntil.
        GameController.Instance.timeScale = 3;
        Transform billboard = new GameObject("Billboard").AddComponent<LookAtCamera>().transform;
        // Placed ahead of the runner so that LookAtCamera has to turn it; the last check reads its
        // facing.
        billboard.position = new Vector3(6, 3, 200);
        Play.WaitUntil(() => StatsController.Instance.BottlesCount > 0, 5);
        Player.Frame();

        Assert.True(PersonZ > 50);
        // N0 adds group separators and rounds to a whole number, so a score of 12345.6 must show
        // as "12,346" in a culture with comma grouping.
        Assert.Equal(string.Format("{0:N0}", StatsController.Instance.Score), GameController.Instance.scoreText.text);
        Assert.Equal(StatsController.Instance.BottlesCount.ToString(), GameController.Instance.bottlesText.text);
        Assert.Equal("1x", GameController.Instance.multiplierText.text);
        TerrainPart last = TerrainController.Instance.LastPart;
        // The road must already reach aheadDistance past the runner: the last part's start z plus
        // its length.
        Assert.True(last.transform.position.z + last.length >= PersonZ + TerrainController.Instance.aheadDistance);
        Assert.NotEmpty(OnRoad<Building>());
        Assert.NotEqual(Vector2.zero, PersonController.Instance.GetComponent<GrassTerrainController>().grass.renderer.material.mainTextureOffset);
        Vector3 facing = billboard.rotation * Vector3.forward;
        Vector3 toCamera = GameController.ActiveCamera.transform.position - billboard.position;
        // The cosine of the angle between the billboard's forward axis and the direction to the
        // camera; above 0.999 means it points at the camera within about 2.6 degrees.
        Assert.True((facing.x * toCamera.x + facing.y * toCamera.y + facing.z * toCamera.z) / toCamera.magnitude > 0.999f);
    }

    [Fact]
    public void EnvironmentsTakeTurnsWithTheirSkyboxesAndLeaveObstaclePartsFree()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        GameController.Instance.timeScale = 10;
        var skyboxes = new HashSet<string>();
        // The section name is taken as the fifth space-separated word, so a line "... obstacles
        // planned for Town from part 40" whose first word comes before "obstacles" gives "Town".
        Func<List<string>> planned = () => Player.Log.Where(line => line.Contains("obstacles planned for")).Select(line => line.Split(' ')[4]).ToList();
        Play.WaitUntil(() =>
        {
            // The skybox is recorded on every frame of the wait, so a sky shown only briefly is
            // still caught.
            skyboxes.Add(RenderSettings.skybox.name);
            return planned().Count >= 6;
        }, 20);
        // Mountains puts its skyboxes with its buildings, a few parts after the switch.
        Player.Wait(0.3f);
        skyboxes.Add(RenderSettings.skybox.name);

        // The first two sections were planned by the run that loading the scene started.
        List<string> sections = planned().Skip(2).Take(4).ToList();
        Assert.Equal("Town", sections[0]);
        Assert.Contains(sections[1], new[] { "RiseField", "Mountains" });
        Assert.Equal("Town", sections[2]);
        Assert.Contains("TownSky", skyboxes);
        // The second non-Town section must have shown its own sky: RiseFieldSky for RiseField,
        // MountainsRedCarpetSky otherwise.
        Assert.Contains(sections[3] == "RiseField" ? "RiseFieldSky" : "MountainsRedCarpetSky", skyboxes);

        var obstacleParts = OnRoad<Obstacle>().Select(pair => pair.Key).ToList();
        Assert.NotEmpty(obstacleParts);
        // No part that holds an obstacle may also hold a building.
        Assert.DoesNotContain(OnRoad<Building>(), pair => obstacleParts.Contains(pair.Key));
        foreach (var pair in OnRoad<Building>())
        {
            // Reads the one digit after "Building" in the copy's name; the 8 skips the eight
            // letters of "Building", so "XBuilding3(Clone)" gives 3.
            int prefabIndex = int.Parse(pair.Value.name.Substring(pair.Value.name.IndexOf("Building") + 8, 1));
            // Only buildings on the left (negative local x) whose prefab index is a multiple of 3
            // are expected turned round: index 3 on the left must face z -1, index 4 on the left
            // +1, to three decimals.
            bool turned = pair.Value.transform.localPosition.x < 0 && prefabIndex % 3 == 0;
            Assert.Equal(turned ? -1 : 1, (pair.Value.transform.localRotation * Vector3.forward).z, 3);
        }

        // The Mountains sequence uses every piece it is given, alternating pairs included, and none past them.
        List<Building> mountains = BuildingsController.Instance.environments.First(environment => environment.Type == EnvironmentType.Mountains).buildings;
        foreach (int count in new[] { 9, 8, 3 })
        {
            // Cuts the environment's own building list in place to 9, then 8, then 3 entries; each
            // generated sequence must use exactly the pieces 0 to count-1, e.g. {0, 1, 2} for 3.
            mountains.RemoveRange(count, mountains.Count - count);
            typeof(BuildingsController).GetMethod("GenerateMountainsSequence", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(BuildingsController.Instance, null);
            var pieces = (List<int>)typeof(BuildingsController).GetField("mountainsSequence", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(BuildingsController.Instance);
            Assert.Equal(Enumerable.Range(0, count), pieces.Distinct().OrderBy(piece => piece));
        }
    }

    [Fact]
    public void PauseStopsTimeAndResumeWaitsThreeSecondsBehindTheCountdown()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        Play.Tap("Pause");
        Assert.True(GameController.IsPaused);
        Assert.Equal(UIController.UIType.Pause, UIController.Instance.CurrentType);
        float z = PersonZ;
        Player.Wait(0.3f);
        // While paused the runner must not move at all over 0.3 seconds.
        Assert.Equal(z, PersonZ);

        // Measures real time: the resume countdown must hold the game for at least three
        // wall-clock seconds, not just three seconds of game time.
        var clock = Stopwatch.StartNew();
        Play.Tap("Resume");
        GUITexture countdown = GameController.Instance.countdownTexture;
        Assert.True(countdown.enabled);
        // The countdown starts on resume_timer_13 and after 1.2 seconds must show resume_timer_12.
        Assert.Equal("resume_timer_13", countdown.texture.name);
        Player.Wait(1.2f);
        Assert.Equal("resume_timer_12", countdown.texture.name);
        Play.WaitUntil(() => !GameController.IsPaused, 3);
        Assert.True(clock.Elapsed.TotalSeconds >= 3);
        Assert.False(countdown.enabled);
        Player.Wait(0.2f);
        Assert.True(PersonZ > z);

        Play.Tap("Pause");
        Play.Tap("Restart");
        Assert.False(GameController.IsPaused);
        Assert.Equal(UIController.UIType.InGame, UIController.Instance.CurrentType);
        // Restart puts the runner back behind where it stood when first paused.
        Assert.True(PersonZ < z);

        Play.Tap("Pause");
        Play.Tap("Menu");
        // The Menu tap changes the scene, which needs a frame before the main menu is checked.
        Player.Frame();
        Assert.Equal(SelectModeSceneController.UIType.MainMenu, Play.Screen);
    }

    [Fact]
    public void HindranceEndsTheRunWithStatsAnAdAndTheDeathScreen()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        GameController.Instance.timeScale = 10;
        // The PowerUp component must be gone once the run ends.
        PersonController.Instance.gameObject.AddComponent<PowerUp>();
        // Waiting for a bottle first makes the later bottle totals non-zero, so the checks on
        // TotalBottles and the upgrades screen test something.
        Play.WaitUntil(() => StatsController.Instance.BottlesCount > 0, 5);
        // The sections planned from now on hold hindrances only.
        ObstaclesController.Instance.hindranceChance = 1;
        Play.WaitUntil(() => PersonController.Instance.IsStopped, 10);
        Player.Frame();

        Assert.Null(PersonController.Instance.GetComponent<PowerUp>());
        Assert.Equal(new[] { "AppLovin" }, Ads());
        Assert.Equal(1, StatsController.Instance.GamesPlayed);
        // The best score is the run's score rounded down, e.g. 1234.9 gives 1234.
        Assert.Equal(Mathf.FloorToInt(StatsController.Instance.Score), StatsController.Instance.BestScore);
        int coins = StatsController.Instance.BottlesCount;
        Assert.Equal(coins, StatsController.Instance.TotalBottles);
        float z = PersonZ;
        Play.WaitUntil(() => UIController.Instance.CurrentType == UIController.UIType.DeathScreen, 2);
        // The stopped runner must stay still until the death screen appears.
        Assert.Equal(z, PersonZ);
        Assert.True(Play.Drawn(string.Format("{0:N0}", StatsController.Instance.Score)));

        Play.Tap("Restart");
        Assert.False(PersonController.Instance.IsStopped);
        // hindranceChance is still 1, so the restarted run is expected to end the same way.
        Play.WaitUntil(() => PersonController.Instance.IsStopped, 5);
        Play.WaitUntil(() => Play.Drawn("Menu"), 2);
        Play.Tap("Menu");
        Player.Frame();
        Assert.Equal(SelectModeSceneController.UIType.MainMenu, Play.Screen);
        Play.Tap("Upgrades");
        // The upgrades screen must show the bottle count of the first run.
        Assert.True(Play.Drawn(string.Format("{0:N0}", coins)));
    }

    [Fact]
    public void InterstitialsAlternateOverFourGameOversForPlayersWithoutTheUpgradeOnly()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        for (int i = 0; i != 5; i++)
        {
            GameController.Instance.GameOver();
        }
        // Five game overs must give exactly five interstitials, alternating and starting with
        // AppLovin.
        Assert.Equal(new[] { "AppLovin", "Chartboost", "AppLovin", "Chartboost", "AppLovin" }, Ads());

        StatsController.Instance.SetGameUpgradedToProVersion();
        GameController.Instance.GameOver();
        // After the upgrade, a further game over must add no interstitial.
        Assert.Equal(5, Ads().Count);
    }

    [Fact]
    public void SurvivalDrinkRunsOutAndItsItemsRefillItWithoutBottles()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        PersonController.Instance.drinkConsumption = 50;
        // In a normal run even a high drink use must not stop the runner within 0.3 seconds.
        Player.Wait(0.3f);
        Assert.False(PersonController.Instance.IsStopped);

        Play.StartRun(GameController.GameMode.Survival, 0);
        GameController.Instance.timeScale = 3;
        PersonController.Instance.drinkConsumption = 0.1f;
        // Starting from 1, the check is true on the first frame whose Drink is higher than on the
        // frame before, which is when a drink item has refilled it.
        float drink = 1;
        Play.WaitUntil(() =>
        {
            bool refilled = PersonController.Instance.Drink > drink;
            drink = PersonController.Instance.Drink;
            return refilled;
        }, 5);
        // Drink items must not count as bottles.
        Assert.Equal(0, StatsController.Instance.BottlesCount);

        PersonController.Instance.drinkConsumption = 50;
        Play.WaitUntil(() => PersonController.Instance.IsStopped, 1);
        Assert.Equal(new[] { "AppLovin" }, Ads());
    }

    [Fact]
    public void TutorialIsPlannedOnTheFirstNormalRunOnly()
    {
        Play.Launch();
        PlayerPrefs.SetInt("GameMode", (int)GameController.GameMode.Survival);
        Player.Load(2);
        Player.Frame();
        // With the default of 1, this passes both when Tutorial stays 1 and when it was never
        // stored: a survival run must not clear it.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial", 1));
        Assert.True(Play.Logged("planned for Town from part " + ObstaclesController.Instance.startAtPart));
        Player.Log.Clear();

        PlayerPrefs.SetInt("GameMode", (int)GameController.GameMode.Normal);
        Player.Load(2);
        Player.Frame();
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
        int start = ObstaclesController.Instance.startAtPart;
        Assert.Contains(start + ObstaclesController.Instance.tutorialGap, OccupiedParts);
        // On the first normal run, the first section of regular obstacles is planned 330 parts
        // after startAtPart, with the tutorial's occupied part in between.
        Assert.True(Play.Logged("planned for Town from part " + (start + 330)));
        // While the tutorial is on, every obstacle laid so far must be a bottle.
        Assert.All(OnRoad<Obstacle>(), pair => Assert.StartsWith("Bottle", pair.Value.name));

        GameController.Instance.Reset(1);
        // Once Tutorial is 0, a reset plans from startAtPart again.
        Assert.True(Play.Logged("planned for Town from part " + start));
    }

    [Fact]
    public void KeyQBreaks()
    {
        Play.Launch();
        Player.Load(2);
        Player.Frame();
        Player.Key(KeyCode.Q);
        // Pressing Q must reach Debug.Break, which the stub writes to the log as "Debug.Break".
        Assert.True(Play.Logged("Debug.Break"));
    }

    [Fact]
    public void PoolHandsOutCopiesInTurnAndTakesBackWhatStoodOnThem()
    {
        Play.Launch();
        Player.Load(2);
        Player.Frame();
        var prefab = new GameObject("Crate");
        // The new object is registered with Player as a prefab before the pool is given two copies
        // of it.
        Player.Prefab(prefab);
        ObjectsPool.Instance.AddPoolElement(new ObjectsPool.PoolElement { obj = prefab.transform, count = 2 });

        Transform first = ObjectsPool.Push(prefab.transform);
        Transform second = ObjectsPool.Push(prefab.transform);
        Assert.NotSame(first, second);
        second.parent = first;
        // With only two copies, the third Push hands out the first one again.
        Assert.Same(first, ObjectsPool.Push(prefab.transform));
        Assert.False(second.gameObject.activeSelf);
        // Handing the first copy out again must deactivate what was parented to it and take it off
        // that copy.
        Assert.NotSame(first, second.parent);

        ObjectsPool.Instance.Restart();
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void BuildingsControllerFreesOccupiedPartsAndMovesTheNextPlace()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        List<int> occupied = OccupiedParts.ToList();
        // Start and length are given so that only the first occupied part is freed: with parts 10
        // and 25 the call is (10, 15), and the list must then start at 25.
        BuildingsController.RemoveOccupiedParts(occupied[0], occupied[1] - occupied[0]);
        Assert.Equal(occupied.Skip(1), OccupiedParts);

        int next = BuildingsController.NextBuildingIndex;
        BuildingsController.AddPlaceForNextGeneration(3);
        // Making room for 3 moves the next building index on by exactly 3.
        Assert.Equal(next + 3, BuildingsController.NextBuildingIndex);
    }

    [Fact]
    public void StoresTellWhichVehiclesAreBought()
    {
        foreach (Func<PersonController.PlayerVehicle, bool> isBought in new Func<PersonController.PlayerVehicle, bool>[] { StoreMenuController.IsVehicleBought, StoreMenuControllerOnPlay.IsVehicleBought })
        {
            Play.Launch();
            // TheFatDragon and None count as bought with no pref set.
            Assert.True(isBought(PersonController.PlayerVehicle.TheFatDragon));
            Assert.True(isBought(PersonController.PlayerVehicle.None));
            Assert.False(isBought(PersonController.PlayerVehicle.StolenCape));
            // The second pass expects StolenCape unbought again after the first pass bought it, so
            // it relies on Play.Launch clearing the stored prefs.
            PlayerPrefs.SetInt("StolenCapeIsBought", 1);
            Assert.True(isBought(PersonController.PlayerVehicle.StolenCape));
        }
    }

    [Fact]
    public void CharacterSwapsSaveTheCameraAndWormholeSwapsRestoreIt()
    {
        Play.Launch();
        Play.StartRun(GameController.GameMode.Normal, 0);
        Transform camera = PersonController.Instance.personCamera.transform;
        camera.localPosition = new Vector3(1, 2, 3);
        // A swap with false must save the camera's local position as (1, 2, 3); the swap with true
        // must then restore it over the later (9, 9, 9).
        GameController.Instance.ChangeCharacterOnScene(CharactersProperties.Instance.HoverBoardAnimation, false);
        camera.localPosition = new Vector3(9, 9, 9);
        GameController.Instance.ChangeCharacterOnScene(CharactersProperties.Instance.RoosterAnimation, true);
        Player.Frame();

        Assert.Equal(new Vector3(1, 2, 3), camera.localPosition);
        Assert.Same(CharactersProperties.Instance.RoosterAnimation, GameController.Instance.saveCharacterString);
        Transform holder = PersonController.Instance.Character.FindChild("Holder");
        Assert.Equal(new[] { "Rooster(Clone)" }, holder.Cast<Transform>().Select(child => child.name));

        GameController.Instance.Reset(2);
        Player.Frame();
        // The Reset to scene 2 must lead to the mode-selection scene, whose controller then
        // exists.
        Assert.True(SelectModeSceneController.Instance);
    }

    /// <summary>
    /// Draws a two-pair list every GUI pass, in a 200 by 40 box at y 100 with a (0, 100) step
    /// between pairs.
    /// </summary>
    private class DialogAndListDrawer : MonoBehaviour
    {
        private void OnGUI()
        {
            var lists = new Dictionary<string, string> { { "Key", "Value" }, { "Second", "Row" } };
            MenuScreen.DisplayListPairTopBottom(lists, GUI.skin, null, null, new Rect(0, 100, 200, 40), new Vector2(0, 100));
        }
    }

    [Fact]
    public void DialogsDropASecondRequestAndListPairsStackKeysOverValues()
    {
        Play.Launch();
        int firstOk = 0;
        int secondOk = 0;
        MenuScreen screen = SelectModeSceneController.Instance.mainMenu;
        screen.ShowDialog("First", "one", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, () => firstOk++);
        // Asked for in the same frame as the first, this dialog must be dropped: it is never drawn
        // and its Ok handler never runs.
        screen.ShowDialog("Second", "two", MenuScreen.DialogInfo.DialogButtonsType.Ok, null, null, () => secondOk++);
        Player.Frame();
        Assert.True(Play.Drawn("one"));
        Assert.False(Play.Drawn("two"));
        Play.Tap("Ok");
        Assert.Equal(1, firstOk);
        Assert.Equal(0, secondOk);
        Assert.False(Play.Drawn("one"));

        new GameObject("Drawer").AddComponent<DialogAndListDrawer>();
        Player.Frame();
        // Each value must sit one box height (40) under its key, and the next key one step (100)
        // lower: with Key at y 100, Value must be at 140 and Second at 200.
        Assert.Equal(Play.RectOf("Key").y + 40, Play.RectOf("Value").y);
        Assert.Equal(Play.RectOf("Key").y + 100, Play.RectOf("Second").y);
    }
}
