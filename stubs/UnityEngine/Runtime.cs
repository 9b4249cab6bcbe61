// Stand-in for the Unity engine's Time, Screen, Input, Application, RenderSettings and Debug.
// Player sets what the device would (screen size, platform, touches, keys) and keeps the log.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static KeyCode? keyDown;

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
        }

        /// <summary>
        /// True only during the frame the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }
        public static bool isLoadingLevel { get; internal set; }

        /// <summary>
        /// The scene is swapped at the end of the current frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
            Engine.pendingLevelFrame = Engine.frame;
        }

        /// <summary>
        /// isLoadingLevel is true from now on; the scene is swapped at the end of the next frame.
        /// </summary>
        public static void LoadLevelAsync(int index)
        {
            Engine.pendingLevel = index;
            Engine.pendingLevelFrame = Engine.frame + 1;
            isLoadingLevel = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Player.Log.Add(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void Break()
        {
            Log("Debug.Break");
        }
    }
}
