// Stand-in for the Unity engine's player loop (not engine API): what the start program and the
// tests call to set up the device, register and load scenes, run frames, touch the screen, press
// keys and read back the log and what the last frame drew.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class Player
    {
        private static Touch[] nextTouches = new Touch[0];
        private static KeyCode? nextKey;
        private static Vector2? nextDown;
        private static Vector2? nextUp;

        /// <summary>
        /// The longest real time a frame counts, so a stalled frame does not jump far ahead.
        /// </summary>
        private const double MaximumDeltaTime = 1.0 / 3;

        /// <summary>
        /// Real seconds a frame takes at least (the loop sleeps for what is left); each frame's
        /// deltaTime is the real time it took, times timeScale.
        /// </summary>
        private const double FrameInterval = 1.0 / 30;

        /// <summary>
        /// Every log line since Reset.
        /// </summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>
        /// The GUI controls the last frame drew, in order.
        /// </summary>
        public static List<Control> Controls { get; private set; } = new List<Control>();

        /// <summary>
        /// Fresh engine state: no scene objects and no scenes, empty log, time 0, timeScale 1, no
        /// input, Resources reloaded, PlayerPrefs read from prefsFile (in memory only when null).
        /// </summary>
        public static void Reset(int width, int height, RuntimePlatform platform, string prefsFile)
        {
            Engine.Clear();
            Log.Clear();
            Controls = new List<Control>();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Screen.width = width;
            Screen.height = height;
            Application.platform = platform;
            Application.isLoadingLevel = false;
            Input.current = new Touch[0];
            Input.keyDown = null;
            nextTouches = new Touch[0];
            nextKey = null;
            nextDown = null;
            nextUp = null;
            Resources.loaded.Clear();
            PlayerPrefs.Load(prefsFile);
            RenderSettings.skybox = null;
            GUI.Reset();
        }

        public static void AddScene(int index, Action build)
        {
            Engine.scenes[index] = build;
        }

        /// <summary>
        /// Destroys the current scene and builds that one now.
        /// </summary>
        public static void Load(int index)
        {
            Engine.Load(index);
        }

        /// <summary>
        /// Takes a root GameObject and its children out of the scene: an asset to Instantiate.
        /// </summary>
        public static void Prefab(GameObject gameObject)
        {
            Engine.MarkPrefab(gameObject);
        }

        public static void Frame()
        {
            Stopwatch watch = Stopwatch.StartNew();
            Input.current = nextTouches;
            Input.keyDown = nextKey;
            GUI.down = nextDown;
            GUI.up = nextUp;
            nextTouches = new Touch[0];
            nextKey = null;
            nextDown = null;
            nextUp = null;

            foreach (MonoBehaviour script in Engine.Scripts())
            {
                if (script.live && !script.started)
                {
                    script.started = true;
                    Engine.Send(script, Engine.MessagesOf(script.GetType()).Start);
                }
            }
            foreach (MonoBehaviour script in Engine.Scripts())
            {
                if (script.live && script.started)
                    Engine.Send(script, Engine.MessagesOf(script.GetType()).Update);
            }
            foreach (MonoBehaviour script in Engine.Scripts())
                script.RunTimers();

            GUI.BeginPass();
            foreach (MonoBehaviour script in Engine.Scripts())
            {
                if (script.live && script.started)
                    Engine.Send(script, Engine.MessagesOf(script.GetType()).OnGUI);
            }
            Controls = GUI.recorded;
            GUI.EndPass();

            Engine.EndOfFrame();

            double left = FrameInterval - watch.Elapsed.TotalSeconds;
            if (left > 0)
                Thread.Sleep(TimeSpan.FromSeconds(left));
            Time.deltaTime = (float)Math.Min(watch.Elapsed.TotalSeconds, MaximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.current = new Touch[0];
            Input.keyDown = null;
            Engine.frame++;
        }

        /// <summary>
        /// Runs frames for that many real seconds.
        /// </summary>
        public static void Wait(float seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
                Frame();
        }

        /// <summary>
        /// A tap at a GUI point (y down): the finger goes down, then is lifted there, then a plain
        /// frame shows the result.
        /// </summary>
        public static void Press(Vector2 guiPoint)
        {
            nextTouches = Touches(TouchPhase.Began, guiPoint, Vector2.zero);
            nextDown = guiPoint;
            Frame();
            nextTouches = Touches(TouchPhase.Ended, guiPoint, Vector2.zero);
            nextUp = guiPoint;
            Frame();
            Frame();
        }

        /// <summary>
        /// Presses the centre of a control of the last frame: a number is its place in Controls
        /// (from 1), else the first Button with that text, else with that image name (any case).
        /// False when there is none.
        /// </summary>
        public static bool Click(string textOrNumber)
        {
            Control found;
            int number;
            if (int.TryParse(textOrNumber, out number))
                found = number >= 1 && number <= Controls.Count ? Controls[number - 1] : null;
            else
                found = Controls.Find(control => control.Kind == "Button" && control.Text == textOrNumber)
                    ?? Controls.Find(control => control.Kind == "Button" && string.Equals(control.Image, textOrNumber, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return false;
            Press(new Vector2(found.Rect.x + found.Rect.width / 2, found.Rect.y + found.Rect.height / 2));
            return true;
        }

        /// <summary>
        /// A finger drag between GUI points over the given frames, put down at from and lifted at
        /// to, then ten plain frames.
        /// </summary>
        public static void Drag(Vector2 from, Vector2 to, int frames = 10)
        {
            Vector2 step = (to - from) / frames;
            var touchStep = new Vector2(step.x, -step.y);
            nextTouches = Touches(TouchPhase.Began, from, Vector2.zero);
            nextDown = from;
            Frame();
            for (int i = 1; i <= frames; i++)
            {
                nextTouches = Touches(TouchPhase.Moved, from + step * i, touchStep);
                Frame();
            }
            nextTouches = Touches(TouchPhase.Ended, to, Vector2.zero);
            nextUp = to;
            Frame();
            for (int i = 0; i != 10; i++)
                Frame();
        }

        /// <summary>
        /// The key is down during the next frame; runs that frame and one more.
        /// </summary>
        public static void Key(KeyCode key)
        {
            nextKey = key;
            Frame();
            Frame();
        }

        /// <summary>
        /// The app goes to the background for a frame and comes back.
        /// </summary>
        public static void Background()
        {
            Pause(true);
            Frame();
            Pause(false);
            Frame();
        }

        /// <summary>
        /// What the last frame drew: its controls, the shown GUITexts and GUITextures, the skybox
        /// and the music.
        /// </summary>
        public static string Report()
        {
            var report = new StringBuilder();
            foreach (Control control in Controls)
                report.AppendLine(control.ToString());
            foreach (GameObject gameObject in Engine.objects)
            {
                foreach (GUIText text in gameObject.GetComponents<GUIText>())
                {
                    if (text.enabled && gameObject.activeInHierarchy)
                        report.AppendLine("GUIText " + gameObject.name + " \"" + text.text + "\"");
                }
            }
            foreach (GameObject gameObject in Engine.objects)
            {
                foreach (GUITexture texture in gameObject.GetComponents<GUITexture>())
                {
                    if (texture.enabled && gameObject.activeInHierarchy)
                        report.AppendLine("GUITexture " + gameObject.name + " [" + (texture.texture == null ? "none" : texture.texture.name) + "]");
                }
            }
            report.AppendLine("Skybox: " + (RenderSettings.skybox == null ? "none" : RenderSettings.skybox.name));
            var music = new List<string>();
            foreach (GameObject gameObject in Engine.objects)
            {
                foreach (AudioSource source in gameObject.GetComponents<AudioSource>())
                {
                    if (source.isPlaying)
                        music.Add(source.clip == null ? "none" : source.clip.name);
                }
            }
            report.AppendLine("Music: " + (music.Count == 0 ? "none" : string.Join(", ", music)));
            return report.ToString();
        }

        private static void Pause(bool paused)
        {
            foreach (MonoBehaviour script in Engine.Scripts())
            {
                if (script.live)
                    Engine.Send(script, Engine.MessagesOf(script.GetType()).OnApplicationPause, paused);
            }
        }

        /// <summary>
        /// One touch at a GUI point; touch y grows upwards from the bottom of the screen.
        /// </summary>
        private static Touch[] Touches(TouchPhase phase, Vector2 guiPoint, Vector2 deltaPosition)
        {
            var touch = new Touch
            {
                phase = phase,
                position = new Vector2(guiPoint.x, Screen.height - guiPoint.y),
                deltaPosition = deltaPosition
            };
            return new[] { touch };
        }

        /// <summary>
        /// A control drawn in the last frame, with its rect on the screen after clipping.
        /// </summary>
        public sealed class Control
        {
            internal Control(int number, string kind, string text, string image, Rect rect)
            {
                Number = number;
                Kind = kind;
                Text = text;
                Image = image;
                Rect = rect;
            }

            public int Number { get; private set; }
            public string Kind { get; private set; }
            public string Text { get; private set; }
            public string Image { get; private set; }
            public Rect Rect { get; private set; }

            /// <summary>
            /// Like: #1 Button "Play" [image] (x, y, w, h).
            /// </summary>
            public override string ToString()
            {
                var line = new StringBuilder("#" + Number + " " + Kind);
                if (!string.IsNullOrEmpty(Text))
                    line.Append(" \"" + Text + "\"");
                if (Image != null)
                    line.Append(" [" + Image + "]");
                line.Append(" " + Rect);
                return line.ToString();
            }
        }
    }
}
