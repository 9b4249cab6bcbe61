// Stand-in for the Unity engine's assets that the game's scripts use: Texture, Texture2D,
// Material, Font, AudioClip, Mesh and GUISkin. Scene code makes them with new; Resources loads
// textures, fonts and skins from files.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class GUISkin : Object
    {
        public Font font { get; set; }
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
    }
}
