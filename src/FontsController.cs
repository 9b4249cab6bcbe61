/*
 * Chooses one of three font size classes from the screen height at start and stores the matching
 * Resources folder name in the static ResourcesFolder. It then loads fonts from that folder into
 * the headers, text elements and store controllers of whichever UI singletons exist in the scene.
 * Each of the two singletons is handled only when its Instance is set, so one scene may have
 * either of them, both or neither.
 */
using UnityEngine;

public class FontsController : MonoBehaviour 
{
    public enum FontsSize
    {
        iPad,
        iPhone3gs,
        iPhone4
    }

    private FontsSize size;
    /// <summary>
    /// Stays null until a FontsController's Start runs. Each later Start overwrites it.
    /// </summary>
    public static string ResourcesFolder { get; private set; }

    public GUISkin menuSkin;
    public GUISkin inGameMenuSkin;
    public GUISkin optionsMenuSkin;
    public Font rightFont;

    private void Start()
    {
        // Heights up to and including 520 give the smallest class, 521 to 1200 the middle class,
        // and anything above 1200 the largest. For example, a height of 960 gives the middle class
        // and the folder "iPhone_4".
        if (Screen.height <= 520)
        {
            size = FontsSize.iPhone3gs;
        }
        else if (Screen.height <= 1200)
        {
            size = FontsSize.iPhone4;
        }
        else
        {
            size = FontsSize.iPad;
        }
        
        ResourcesFolder = GetFontsFolderName(size);

        // A Unity object tests false when it is null or destroyed, so this block runs only while
        // the controller is alive.
        if (UIController.Instance)
        {
            // Each path is "folder/name", e.g. "iPhone_4/MAGNUM". If nothing loadable is found or
            // the asset is not a Font, the "as Font" cast stores null.
            UIController.Instance.deathScreenScoreFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            UIController.Instance.deathScreenTextFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            // FindChild looks up a direct child by name. If that child is missing, the chained
            // GetComponent call throws.
            UIController.Instance.transform.FindChild("DeathScreen").GetComponent<MenuScreen>().header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "Cartoonic_Massive_Regular")) as Font;
            UIController.Instance.transform.FindChild("Pause").GetComponent<MenuScreen>().header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "Cartoonic_Massive_Regular")) as Font;
            UIController.Instance.transform.FindChild("InGame").FindChild("ScoreText").GetComponent<GUIText>().SetFont(Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font);
            UIController.Instance.transform.FindChild("InGame").FindChild("MultiplierText").GetComponent<GUIText>().SetFont(Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "BADABB__")) as Font);
        }

        if (SelectModeSceneController.Instance)
        {
            SelectModeSceneController.Instance.mainMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.locationMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.optionsMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.statsMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.storeMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.bottlesMenu.header.font = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;

            // Start in BottlesMenuController copies buttonNameFont and descriptionFont into its
            // rows, so those two assignments reach the rows only if they happen before that copy.
            // priceFont instead lives in the shared buttonsInfo object, which the rows read each
            // time they draw.
            SelectModeSceneController.Instance.storeMenu.GetComponent<StoreMenuController>().bottlesFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.storeMenu.GetComponent<StoreMenuController>().buttonNameFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.storeMenu.GetComponent<StoreMenuController>().descriptionFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "arial-price")) as Font;
            SelectModeSceneController.Instance.bottlesMenu.GetComponent<BottlesMenuController>().buttonNameFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.bottlesMenu.GetComponent<BottlesMenuController>().buttonsInfo.priceFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "MAGNUM")) as Font;
            SelectModeSceneController.Instance.bottlesMenu.GetComponent<BottlesMenuController>().descriptionFont = Resources.Load(string.Format("{0}/{1}", ResourcesFolder, "arial-price")) as Font;
        }
    }

    /// <summary>
    /// Any value outside the three enum members gives null.
    /// </summary>
    private string GetFontsFolderName(FontsSize size)
    {
        switch (size)
        {
            case FontsSize.iPad:
                return "iPad";
            case FontsSize.iPhone3gs:
                return "iPhone_3gs";
            case FontsSize.iPhone4:
                return "iPhone_4";
            default:
                return null;
        }
    }

    private void Update () 
    {
    }
}
