using UnityEngine;

/// <summary>
/// Draws the options screen: the camera view (third or first person) that GameController.Restart
/// reads from the "Camera" preference, and Back.
/// </summary>
public class OptionsMenuController : MonoBehaviour
{
    public GUISkin menuSkin;
    public Rect cameraButtonRect;
    public Rect buttonBackRect;

    private void OnGUI()
    {
        GUI.skin = menuSkin;

        bool firstPerson = PlayerPrefs.GetInt("Camera", 0) == 1;

        if (AudioController.ButtonSound(Tools.ScaledRect(cameraButtonRect.x, cameraButtonRect.y, cameraButtonRect.width, cameraButtonRect.height, true), firstPerson ? "Camera: First Person" : "Camera: Third Person", GUI.skin.customStyles[1]))
        {
            PlayerPrefs.SetInt("Camera", firstPerson ? 0 : 1);
        }

        if (AudioController.ButtonSound(Tools.ScaledRect(buttonBackRect.x, buttonBackRect.y, buttonBackRect.width, buttonBackRect.height, false), "Back", GUI.skin.customStyles[7]))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
        }
    }
}
