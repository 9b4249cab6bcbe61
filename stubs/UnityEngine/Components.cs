// Stand-in for the Unity engine's built-in components that the game's scripts use: Camera, Light,
// Renderer, MeshFilter, GUIText, GUITexture and AudioSource. They hold data only; nothing is drawn
// or heard (Player.Report lists the GUI texts, GUI textures and the music).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }

        public Material material { get; set; } = new Material();
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>
        /// Logs "Sound: clip name".
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("Sound: " + (clip == null ? "none" : clip.name));
        }
    }
}
