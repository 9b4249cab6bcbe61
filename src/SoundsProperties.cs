using UnityEngine;

/// <summary>
/// Holds the game scene's music and button sound for GameController to read in Start.
/// </summary>
public class SoundsProperties : MonoBehaviour
{
    public static SoundsProperties Instance { get; private set; }

    public AudioClip sceneMusicNormal;
    public AudioClip sceneMusicSurvival;
    public AudioClip buttonsSound;

    private void Awake()
    {
        Instance = this;
    }
}
