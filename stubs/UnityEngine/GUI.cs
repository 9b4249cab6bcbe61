// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState). Nothing is
// drawn: each control of the frame's OnGUI pass is recorded with its clipped screen rect for
// Player. A finger that Player puts down makes the first GUI.Button under it the hot one; that
// button returns true in the frame the finger is lifted, if the finger is still on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin defaultSkin = new GUISkin();
        private static GUISkin currentSkin;
        private static Vector2 origin;
        private static Rect clip;
        private static readonly Stack<(Vector2 origin, Rect clip)> groups = new Stack<(Vector2, Rect)>();

        internal static List<Player.Control> recorded = new List<Player.Control>();
        internal static Vector2? down;
        internal static Vector2? up;
        private static int hotButton = -1;
        private static int buttonCount;

        /// <summary>
        /// Never null: a default skin when none is set.
        /// </summary>
        public static GUISkin skin
        {
            get { return currentSkin != null ? currentSkin : defaultSkin; }
            set { currentSkin = value; }
        }

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Pressed(Record("Button", text, ImageOf(text, style), position));
        }

        public static bool Button(Rect position, Texture image)
        {
            return Pressed(Record("Button", null, image == null ? null : image.name, position));
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", text, ImageOf(text, style), position);
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            Record("Label", null, image == null ? null : image.name, position);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", null, image == null ? null : image.name, position);
        }

        public static void BeginGroup(Rect position)
        {
            Rect placed = Place(position);
            groups.Push((origin, clip));
            origin = new Vector2(placed.x, placed.y);
            clip = Intersect(clip, placed);
        }

        public static void EndGroup()
        {
            (origin, clip) = groups.Pop();
        }

        /// <summary>
        /// Returns the scroll position kept within the content; controls until EndScrollView are
        /// placed from the view's corner less the scroll position and clipped to the view.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            var scroll = new Vector2(
                System.Math.Clamp(scrollPosition.x, 0, System.Math.Max(0, viewRect.width - position.width)),
                System.Math.Clamp(scrollPosition.y, 0, System.Math.Max(0, viewRect.height - position.height)));
            Record("ScrollView", null, null, position);
            Rect placed = Place(position);
            groups.Push((origin, clip));
            origin = new Vector2(placed.x, placed.y) - scroll;
            clip = Intersect(clip, placed);
            return scroll;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }

        /// <summary>
        /// Called by Player before each OnGUI pass.
        /// </summary>
        internal static void BeginPass()
        {
            currentSkin = null;
            color = Color.white;
            groups.Clear();
            origin = Vector2.zero;
            clip = new Rect(0, 0, Screen.width, Screen.height);
            recorded = new List<Player.Control>();
            buttonCount = 0;
        }

        /// <summary>
        /// Called by Player after each OnGUI pass: a lifted finger leaves no hot button.
        /// </summary>
        internal static void EndPass()
        {
            if (up != null)
                hotButton = -1;
            down = null;
            up = null;
        }

        internal static void Reset()
        {
            defaultSkin = new GUISkin();
            depth = 0;
            hotButton = -1;
            EndPass();
            BeginPass();
        }

        /// <summary>
        /// An empty-text control drawn only by its style is known by its background's name, else
        /// by the style's name.
        /// </summary>
        private static string ImageOf(string text, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(text) || style == null)
                return null;
            return style.normal.background != null ? style.normal.background.name : style.name;
        }

        private static Rect? Record(string kind, string text, string image, Rect position)
        {
            Rect shown = Intersect(clip, Place(position));
            if (shown.width <= 0 || shown.height <= 0)
                return null;
            recorded.Add(new Player.Control(recorded.Count + 1, kind, text, image, shown));
            return shown;
        }

        /// <summary>
        /// Buttons are told apart by the order they are drawn in, the same in each pass.
        /// </summary>
        private static bool Pressed(Rect? shown)
        {
            int id = buttonCount++;
            if (shown == null)
                return false;
            if (down != null && shown.Value.Contains(down.Value))
            {
                hotButton = id;
                down = null;
            }
            return up != null && hotButton == id && shown.Value.Contains(up.Value);
        }

        private static Rect Place(Rect position)
        {
            return new Rect(position.x + origin.x, position.y + origin.y, position.width, position.height);
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            float x = System.Math.Max(a.xMin, b.xMin);
            float y = System.Math.Max(a.yMin, b.yMin);
            float width = System.Math.Max(0, System.Math.Min(a.xMax, b.xMax) - x);
            float height = System.Math.Max(0, System.Math.Min(a.yMax, b.yMax) - y);
            return new Rect(x, y, width, height);
        }
    }

    public class GUIStyle
    {
        public string name { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public bool wordWrap { get; set; }
        public float fixedWidth { get; set; }

        public GUIStyle()
        {
        }

        /// <summary>
        /// A copy whose padding and states are new objects.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            hover = new GUIStyleState { background = other.hover.background, textColor = other.hover.textColor };
            padding = new RectOffset { left = other.padding.left, right = other.padding.right, top = other.padding.top, bottom = other.padding.bottom };
            wordWrap = other.wordWrap;
            fixedWidth = other.fixedWidth;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }
}
