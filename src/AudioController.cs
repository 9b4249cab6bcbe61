using UnityEngine;

/// <summary>
/// Plays the scene music and the button click through the AudioSource on its GameObject.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance { get; private set; }

    public AudioClip ButtonsSound;

    private void Awake()
    {
        Instance = this;
    }

    public static void PlayButtonSound()
    {
        Instance.GetComponent<AudioSource>().PlayOneShot(Instance.ButtonsSound);
    }

    public static void PlayMusic(AudioClip music)
    {
        AudioSource source = Instance.GetComponent<AudioSource>();
        source.clip = music;
        source.loop = true;
        source.Play();
    }

    /// <summary>
    /// GUI.Button that plays the click sound when it is pressed.
    /// </summary>
    public static bool ButtonSound(Rect rect, string text, GUIStyle style)
    {
        if (!GUI.Button(rect, text, style))
        {
            return false;
        }

        PlayButtonSound();
        return true;
    }
}
