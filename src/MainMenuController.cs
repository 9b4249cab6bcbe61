/*
 * Draws the main menu with immediate-mode GUI and sends each button press to
 * SelectModeSceneController as a new UI type, showing a loading background before play. A
 * PlayerPrefs flag, set when the app is paused, decides whether Play opens the store menu first or
 * goes straight to the location menu; Play clears the flag once it has used it. On iPhone, Start
 * signs in the local social user and, if that succeeds, requests scores for the leaderboard whose
 * id is held in a static field. While a level is loading, only a centered "Loading..." label is
 * drawn.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GUISkin menuSkin;
    public Vector2 buttonsSize;
    public Vector2 buttonsPos;
    public Vector2 buttonsPosHorizontal;
    public float buttonsPaddingX;
    public float buttonsPaddingY;
    public Texture2D presentsTexture;
    public Texture2D loadingBgTexture;
    public float presentsTextureWidth;
    /// <summary>
    /// Leaderboard id shared by Loadleaderboard and ShowLeaderboard.
    /// </summary>
    private static string LeaderboardID = "com.misanix.brucegender.brucegenderLeaderboard";
    /// <summary>
    /// Captured in Start. OnGUI puts it back at the start of each pass that is not loading a level,
    /// so the loading texture that Play sets stays visible only once a level load is under way.
    /// </summary>
    private Texture2D previousBgTexture;
    
    static bool isInitialized;
    
    void OnGUI()
    {
        GUI.skin = menuSkin;
        if (!Application.isLoadingLevel)
        {
            // Vertical offset that accumulates down the button column, starting 90 units above
            // buttonsPos. Play is 2.25 button heights tall, so two paddings follow it: with
            // buttonsPaddingY 100, Play sits at -90, Upgrades at 110 and Stats at 210.
            float y = -90;
            
            
            transform.FindChild("Background").GetComponent<GUITexture>().texture = previousBgTexture;
            if (AudioController.ButtonSound(Tools.ScaledRect(buttonsPos.x, buttonsPos.y + y, Mathf.RoundToInt(buttonsSize.x *1.1f), Mathf.RoundToInt(buttonsSize.y*2.25f), true, false), "Play", GUI.skin.customStyles[0]))
            {

                // GetInt returns 0 for a key that was never written, so a first launch goes to the
                // location menu.
                int isAppDidbecomeActive = PlayerPrefs.GetInt("isAppDidbecomeActive");
                if (isAppDidbecomeActive == 1)
                {
                    transform.FindChild("Background").GetComponent<GUITexture>().texture = loadingBgTexture;
                    SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.storeMenuOnPlay);
                    // Resetting the flag means the store is shown once per pause and resume, not
                    // on every Play.
                    PlayerPrefs.SetInt("isAppDidbecomeActive", 0);
                }
                else
                {
                    transform.FindChild("Background").GetComponent<GUITexture>().texture = loadingBgTexture;
                    SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.LocationMenu);
              
                }

            }

            y += buttonsPaddingY * 2;
            if (AudioController.ButtonSound(Tools.ScaledRect(buttonsPos.x, buttonsPos.y + y, Mathf.RoundToInt(buttonsSize.x * 1.25f), Mathf.RoundToInt(buttonsSize.y), true, false), "Upgrades", GUI.skin.customStyles[1]))
            {
                  SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StoreMenu);
               
            }
            y += buttonsPaddingY;
            if (AudioController.ButtonSound(Tools.ScaledRect(buttonsPos.x, buttonsPos.y + y, Mathf.RoundToInt(buttonsSize.x * 0.75f), Mathf.RoundToInt(buttonsSize.y), true, false), "Stats", GUI.skin.customStyles[2]))
            {
                  SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StatsMenu);
               
            }

            // Horizontal row of square buttons, buttonsSize.x / 2 on each side. Each button moves
            // right by buttonsPaddingX, on top of its own fixed extra offset.
            float x = 0;
            if (AudioController.ButtonSound(Tools.ScaledRect(buttonsPosHorizontal.x + 70 + x, buttonsPosHorizontal.y, Mathf.RoundToInt(buttonsSize.x * 0.5f), Mathf.RoundToInt(buttonsSize.x * 0.5f), true, false), "Options", GUI.skin.customStyles[3]))
            {
                SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.OptionsMenu);
            }
            x += buttonsPaddingX;
            if (GUI.Button(Tools.ScaledRect(buttonsPosHorizontal.x + 80 + x, buttonsPosHorizontal.y, Mathf.RoundToInt(buttonsSize.x * 0.5f), Mathf.RoundToInt(buttonsSize.x * 0.5f), true, false), "Achievements", GUI.skin.customStyles[5]))
            {
                 Application.OpenURL("http://bit.ly/bruceandroid"); 
            }
        }
        else
        {
            GUIStyle style = new GUIStyle();
            style.alignment = TextAnchor.MiddleCenter;
            style.normal.textColor = Color.white;
            GUI.Label(Tools.ScaledRect(0, 30, 200, 50, true, true), "Loading...", style);
        }

    }
    
    /// <summary>
    /// Only pausing writes the flag; resuming leaves it set until a Play click consumes it.
    /// </summary>
    void OnApplicationPause(bool paused)
	{
		if (paused) {
			PlayerPrefs.SetInt("isAppDidbecomeActive", 1);
		} else {
		}
	}

    void Start()
    {
        // Needs a child named "Background" that carries a GUITexture; its texture is read before
        // any click can replace it.
        previousBgTexture = (Texture2D)transform.FindChild("Background").GetComponent<GUITexture>().texture;
        if (!StatsController.Instance.IsGameUpgradedToProVersion)
        {
        }

        if (!isInitialized)
        {
            isInitialized = true;
            
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            // Runs once per Start; the platform check is repeated inside authenticationUser.
            authenticationUser();
            

        }
    }

    void Update()
    {
    }

    void authenticationUser()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
            // The callback fires asynchronously after sign-in, and scores are requested only on
            // success.
            Social.localUser.Authenticate((bool success) =>
                        {
                                  if (success) {
                                                  Debug.Log ("Authentication successful");
                                                  string userInfo = "Username: " + Social.localUser.userName + 
                                                      "\nUser ID: " + Social.localUser.id + 
                                                      "\nIsUnderage: " + Social.localUser.underage;
                                                  Debug.Log (userInfo);
                                                  Loadleaderboard();
                                                  } else {
                                                  Debug.Log ("Authentication failed");
                                      }
                        });
        }
    }

    /// <summary>
    /// Static so the authentication callback can call it; the loaded scores only reach
    /// ProcessLoadedScores, which logs a line.
    /// </summary>
    private static void Loadleaderboard()
    {
        Social.LoadScores(LeaderboardID, ((UnityEngine.SocialPlatforms.IScore[] scores) =>
        {
            ProcessLoadedScores(scores);
        }));
    }

    static void ProcessLoadedScores(UnityEngine.SocialPlatforms.IScore[] scores)
    {
        Debug.Log("load scores");
    }

    void ShowLeaderboard()
    {
        
        Social.CreateLeaderboard().id = LeaderboardID;
        Social.ShowLeaderboardUI();
    }

    void ShowAchievements()
    {
        
        Social.ShowAchievementsUI();
        
        
    }
    
    
}
