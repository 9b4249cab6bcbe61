/*
 * Runs a game session: it reads the saved mode, tutorial and camera settings, restarts the
 * gameplay singletons in order, spawns the chosen character and refreshes the HUD every frame. It
 * also handles pausing, a three-second resume countdown, the delayed death screen and interstitial
 * ads after game over. Pausing is a static flag that Update turns into Time.timeScale 0. Resume
 * does not clear that flag itself; it starts CountDown, which unpauses once three wall-clock
 * seconds have passed. Start copies music, prefabs and skyboxes from the property singletons, so
 * those singletons must already have run Awake.
 */
using System;
using System.Collections;
using ChartboostSDK;
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	
	/// <summary>
	/// Counts game overs in the free version and drives the ad rotation; it is static, so it
	/// survives Restart and scene loads.
	/// </summary>
	public static int countAd = 0;

    /// <summary>
    /// Stored as an int under the GameMode PlayerPrefs key.
    /// </summary>
    public enum GameMode
    {
        Survival = 1,
        Normal = 0
    }

    public GameObject PlayhavenManagerObjectPrefab;
    public GameObject PlayhavenContentObjectPrefab;

    private static int levelMaintain = 0;
    /// Public
    public float timeScale;

    public GUIText scoreText;
    public GUIText multiplierText;
    public GUIText multiplierOutlineText;
    public GUIText bottlesText;

    public static GameController Instance;
    public AudioClip sceneMusicNormal;
    public AudioClip sceneMusicSurvival;

    private ShowChartbooost showAds;
    private GameObject currentCharacter;

    [HideInInspector]
    public GameObject saveCharacterString;
    private Vector3 savePersonCameraPosition;

    public Material normalSkybox;
    public Material survivalSkybox;

    public GameObject TheFatDragonAnimation;
    public GameObject HoverBoardAnimation;
    public GameObject StolenCapeAnimation;
    public GameObject UFOFromPlutoAnimation;
    public GameObject RoosterAnimation;

    public bool isFirstlaunch = true;

    public GameMode Mode { get; private set; }
    /// <summary>
    /// Holds Time.time at the last Restart.
    /// </summary>
    public static float StartTime { get; private set; }

    /// <summary>
    /// Refreshed from PlayerPrefs on each Restart; BuildingsController reads it when planning
    /// obstacles.
    /// </summary>
    public static bool IsTutorial = true;

    public GUITexture countdownTexture;

    /// <summary>
    /// Wall-clock start of the resume countdown; DateTime keeps running while Time.timeScale is 0.
    /// </summary>
    private DateTime startTime;
    private TimeSpan deltaTime;
    private bool isResuming;
    private string chartBoostAppId = "YOUR_CHARTBOOST_APP_ID";
    private string chartBoostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

    #region Awake
    private void Awake()
    {
        Instance = this;

        // Read again in Restart; setting it here lets IsSurvival work before Start runs.
        Mode = (GameMode)PlayerPrefs.GetInt("GameMode", (int)GameMode.Normal);
    }
    #endregion

    #region Start
    private void Start()
    {
        scoreText.material.color = Color.white;
        multiplierText.material.color = Color.white;
        multiplierOutlineText.material.color = Color.black;
        bottlesText.material.color = Color.white;

        sceneMusicNormal = SoundsProperties.Instance.sceneMusicNormal;
        sceneMusicSurvival = SoundsProperties.Instance.sceneMusicSurvival;
        AudioController.Instance.ButtonsSound = SoundsProperties.Instance.buttonsSound;

        TheFatDragonAnimation = CharactersProperties.Instance.TheFatDragonAnimation;
        HoverBoardAnimation = CharactersProperties.Instance.HoverBoardAnimation;
        StolenCapeAnimation = CharactersProperties.Instance.StolenCapeAnimation;
        UFOFromPlutoAnimation = CharactersProperties.Instance.UFOFromPlutoAnimation;
        RoosterAnimation = CharactersProperties.Instance.RoosterAnimation;

        normalSkybox = SkyboxesProperties.Instance.normalSkybox;

        // Keeps the inspector value when no survival skybox is provided.
        if (SkyboxesProperties.Instance.survivalSkybox != null)
        {
            survivalSkybox = SkyboxesProperties.Instance.survivalSkybox;
        }

        Restart();

        if (!StatsController.Instance.IsGameUpgradedToProVersion)
        {
        }
    }
    #endregion

    #region OnEnable
    private void OnEnable()
    {
    }
    #endregion

    #region OnDisable
    private void OnDisable()
    {
    }
    #endregion

    #region Restart
    public void Restart()
    {
        // The defaults are tutorial on, Normal mode and the third-person camera.
        IsTutorial = PlayerPrefs.GetInt("Tutorial", 1) == 1;
        Mode = (GameMode)PlayerPrefs.GetInt("GameMode", (int)GameMode.Normal);

        StartTime = Time.time;

        AudioController.PlayMusic(Mode == GameMode.Normal ? sceneMusicNormal : sceneMusicSurvival);

        bool firstPerson = PlayerPrefs.GetInt("Camera", 0) == 1;
        PersonController.PersonView = firstPerson ? PersonController.ViewType.FirstPerson : PersonController.ViewType.ThirdPerson;

        UIController.Instance.SetUiType(UIController.UIType.InGame);

        RenderSettings.skybox = Mode == GameMode.Normal ? normalSkybox : survivalSkybox;
        
        // ObjectsPool restarts before the controllers that take objects from it.
        // BuildingsController.Restart plans obstacles through ObstaclesController, so
        // ObstaclesController is restarted just before it.
        ObjectsPool.Instance.Restart();
        PersonController.Instance.gameObject.SetActiveRecursively(true);
        PersonController.Instance.Restart();
        ObstaclesController.Instance.Restart();
        BuildingsController.Instance.Restart();
        TerrainController.Instance.Restart();
        StatsController.Instance.ResetCurrentGameStats();
        AchievementsController.ResetAchievementsInGameCounter();

        // Saved for ChangeCharacterOnScene, whose wormhole path restores the camera to this
        // position.
        savePersonCameraPosition = PersonController.Instance.personCamera.transform.localPosition;

        // StolenCape is spawned first as a fallback; a matching vehicle case below replaces it,
        // and any other vehicle keeps it and leaves the vehicle name empty.
        ChangeCharacterOnScene(StolenCapeAnimation, true);

        string vehicle = string.Empty;
        switch (PersonController.Vehicle)
        {
            case PersonController.PlayerVehicle.TheFatDragon:
                ChangeCharacterOnScene(TheFatDragonAnimation, true);
                vehicle = "TheFatDragon";
                break;
            case PersonController.PlayerVehicle.HoverBoard:
                ChangeCharacterOnScene(HoverBoardAnimation, true);
                vehicle = "HoverBoard";
                break;
            case PersonController.PlayerVehicle.StolenCape:
                ChangeCharacterOnScene(StolenCapeAnimation, true);
                vehicle = "StolenCape";
                break;
            case PersonController.PlayerVehicle.UFOFromPluto:
                ChangeCharacterOnScene(UFOFromPlutoAnimation, true);
                vehicle = "UFOFromPluto";
                break;

        }

        var properties = new Dictionary<string, string>();
        properties.Add("GameMode", Mode == GameMode.Normal ? "Normal" : "Survival");
        properties.Add("IsTutorial", IsTutorial ? "Yes" : "No");
        properties.Add("PersonView", PersonController.PersonView == PersonController.ViewType.FirstPerson ? "FirstPerson" : "ThirdPerson");
        properties.Add("Vehicle", vehicle);
    }
    #endregion

    #region ActiveCamera
    /// <summary>
    /// Returns the camera for the current view type, or null for any other type.
    /// </summary>
    public static Camera ActiveCamera
    {
        get
        {
            if (PersonController.PersonView == PersonController.ViewType.FirstPerson)
            {
                return PersonController.Instance.personCamera;
            }

            if (PersonController.PersonView == PersonController.ViewType.ThirdPerson)
            {
                return PersonController.Instance.followingCamera;
            }

            return null;
        }
    }
    #endregion

    #region Update
    private void Update()
    {
        CountDown();

        // Applied every frame, so a paused game stays frozen and the set timeScale returns as soon
        // as IsPaused clears.
        Time.timeScale = IsPaused ? 0 : timeScale;

        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Debug.Break pauses the editor.
            Debug.Break();
        }

        scoreText.text = string.Format("{0:N0}", StatsController.Instance.Score);
        multiplierText.text = string.Format("{0:N0}x", StatsController.Instance.Multiplier);
        multiplierOutlineText.text = string.Format("{0:N0}x", StatsController.Instance.Multiplier);
        bottlesText.text = string.Format("{0}", StatsController.Instance.BottlesCount);

        if (Mode == GameMode.Normal)
        {
            // Forced on every frame in Normal mode.
            PersonController.Instance.AlcoConsumptionZero = true;
        }
    }
    #endregion

    #region DEBUG ONGUI
    /// <summary>
    /// DEBUG ONGUI
    /// </summary>
    private void OnGUI()
    {
    }
    #endregion

    #region ChangeCharacterOnScene
    /// <summary>
    /// Passes the prefab as both the saved character and the spawned object.
    /// </summary>
    public void ChangeCharacterOnScene(GameObject person, bool fromWormhole)
    {
        ChangeCharacterOnScene(person, fromWormhole, person);
    }

    /// <summary>
    /// Replaces the spawned character under the person's Holder child. A wormhole change records
    /// the prefab and restores the camera to the saved position. Any other change first saves the
    /// camera position and, in fly mode, places the camera 1.8 below and 3.8 behind the Person.
    /// </summary>
    public void ChangeCharacterOnScene(GameObject person, bool fromWormhole, GameObject character = null)
    {
        if (fromWormhole)
        {
            saveCharacterString = person;
        }
        else
        {
            savePersonCameraPosition = PersonController.Instance.personCamera.transform.localPosition;
        }

        Destroy(currentCharacter);
        currentCharacter = null;

        if (character == null)
        {
            currentCharacter = Instantiate(person, person.transform.position, person.transform.rotation) as GameObject;
        }
        else
        {
            currentCharacter = Instantiate(character, character.transform.position, character.transform.rotation) as GameObject;
        }

        if (currentCharacter == null)
        {
            Debug.LogError("Error: can't instatiate character prefab");
        }

        // Parented with its world position kept; the local transform is then reset below so the
        // character sits at the holder's origin.
        currentCharacter.transform.parent = PersonController.Instance.Character.FindChild("Holder").transform;

        if (!fromWormhole)
        {
            if (PersonController.Instance.IsFlyMode)
                PersonController.Instance.personCamera.transform.localPosition = new Vector3(0, PersonController.Instance.Person.localPosition.y - 1.8f,
                    PersonController.Instance.Person.localPosition.z - 3.8f);
        }
        else
        {
            PersonController.Instance.personCamera.transform.localPosition = savePersonCameraPosition;
        }
        currentCharacter.transform.localPosition = Vector3.zero;
        currentCharacter.transform.localScale = Vector3.one;
        currentCharacter.transform.localRotation = Quaternion.identity;
    }
    #endregion

    #region Reset
    /// <summary>
    /// Unpauses first; then 0 loads scene 0, 1 restarts in place, 2 loads scene 1, and any other
    /// value only unpauses.
    /// </summary>
    public void Reset(int level)
    {
        Unpause();
        {
            if (level == 0)
            {
                Application.LoadLevel(level);
            }
            else if (level == 1)
            {
                Restart();
            }
            else if (level == 2)
            {
                Application.LoadLevel(1);
            }
        }
    }

    #endregion

    #region DeathScreen
    public static void DeathScreen(float time)
    {
        Instance.StartCoroutine(Instance.DeathScreenAfterTime(time));
    }

    private IEnumerator DeathScreenAfterTime(float time)
    {
        // WaitForSeconds uses scaled time, so the delay stops while Time.timeScale is 0.
        yield return new WaitForSeconds(time);
        // Pause shows the Pause UI, which the death screen then replaces.
        Pause();
        UIController.Instance.SetUiType(UIController.UIType.DeathScreen);
    }
    #endregion

    private static bool IsGameCenterAvailable
    {
        get
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return false;
            }

            return false;
        }
    }

    #region GameOver
    public void GameOver()
    {
        PowerUp.UnattachPowerUps(PersonController.Instance.gameObject);

        StatsController.Instance.ReportGameOver();

        DeathScreen(3);

        // In the free version, ads rotate over four game overs: the 1st and 3rd show AppLovin, the
        // 2nd and 4th show Chartboost, and the 4th resets the counter to 0.
        if (!StatsController.Instance.IsGameUpgradedToProVersion)
        {
			countAd++;
			
			// Check interstitial ads show counter
			if (countAd == 1)
			{
				AppLovin.ShowInterstitial();
				
				return;
			}
			
			if (countAd == 2)
			{
				// Show Interstitial ad
				ChartboostSDK.CBExternal.showInterstitial (CBLocation.Default);
				
				return;
			}

			if (countAd == 3)
			{
				AppLovin.ShowInterstitial();

				return;
			}
			
			if (countAd == 4)
			{
				// Show Interstitial ad
				ChartboostSDK.CBExternal.showInterstitial (CBLocation.Default);

				// Reset counter
				countAd = 0;
				
				return;
			}
        }
    }
    #endregion

    public static bool IsPaused { get; private set; }

    #region Pause
    public static void Pause()
    {
        // A second call to Pause does nothing.
        if (IsPaused)
        {
            return;
        }

        IsPaused = true;
        UIController.Instance.SetUiType(UIController.UIType.Pause);

        if (!StatsController.Instance.IsGameUpgradedToProVersion)
        {
        }
    }
    #endregion

    #region Unpause
    /// <summary>
    /// Only clears the flag; Update restores Time.timeScale on the next frame.
    /// </summary>
    private static void Unpause()
    {
        if (!IsPaused)
        {
            return;
        }

        IsPaused = false;
    }
    #endregion

    #region CountDown
    public void CountDown()
    {
        if (isResuming)
        {
            var delta = DateTime.Now - startTime;

            if (delta.TotalSeconds > 3)
            {
                Unpause();
                countdownTexture.enabled = false;
                isResuming = false;
            }
            else
            {
                // The texture name ends in floor(4 - elapsed seconds): 3 during the first second,
                // then 2, then 1, so 0.5 s loads resume_timer_13.
                countdownTexture.texture = Resources.Load(string.Format("resume_timer_1{0}", Mathf.FloorToInt((float)(4 - delta.TotalSeconds)))) as Texture2D;
            }
        }
    }
    #endregion

    #region Resume
    /// <summary>
    /// Starts the countdown; the game stays paused until CountDown clears IsPaused.
    /// </summary>
    public static void Resume()
    {
        Instance.startTime = DateTime.Now;
        Instance.countdownTexture.enabled = true;
        Instance.isResuming = true;

        UIController.Instance.SetUiType(UIController.UIType.InGame);
    }
    #endregion

    #region IsSurvival
    public static bool IsSurvival
    {
        get
        {
            return Instance.Mode == GameMode.Survival;
        }
    }
    #endregion

    #region ReportScore
    private static void ReportScore(long score, string leaderboardID)
    {
        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);

        // The callback only logs the result.
        Social.ReportScore(
            score,
            leaderboardID,
            success => Debug.Log(success ? "Reported score successfully" : "Failed to report score"));
    }
    #endregion
}
