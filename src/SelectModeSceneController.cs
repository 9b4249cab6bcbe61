using UnityEngine;

/// <summary>
/// Shows one menu screen of the menu scene at a time; only the shown screen's GameObject is active,
/// so only its scripts draw and listen to billing events.
/// </summary>
public class SelectModeSceneController : MonoBehaviour
{
    public enum UIType
    {
        MainMenu,
        LocationMenu,
        StoreMenu,
        StatsMenu,
        OptionsMenu,
        BottlesMenu,
        storeMenuOnPlay
    }

    public static SelectModeSceneController Instance { get; private set; }

    public MenuScreen mainMenu;
    public MenuScreen locationMenu;
    public MenuScreen storeMenu;
    public MenuScreen statsMenu;
    public MenuScreen optionsMenu;
    public MenuScreen bottlesMenu;
    public MenuScreen storeMenuOnPlay;

    public UIType CurrentType { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SetUiType(UIType.MainMenu);
    }

    public void SetUiType(UIType type)
    {
        CurrentType = type;

        // Listed in UIType order, so the type is the index of its screen.
        MenuScreen[] screens = { mainMenu, locationMenu, storeMenu, statsMenu, optionsMenu, bottlesMenu, storeMenuOnPlay };

        foreach (MenuScreen screen in screens)
        {
            screen.gameObject.SetActive(screen == screens[(int)type]);
        }

        screens[(int)type].ResetCloudsDeltaTime();
    }
}
