// Stand-in for the Unity engine's Resources.Load: reads the Resources folder beside the program
// (.png as Texture2D with its real size, .ttf as Font, .guiskin as GUISkin whose custom styles are
// named by the file's non-blank lines) and returns the same object for the same path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// path is the file's path under Resources/ without its extension; null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            Object found;
            if (loaded.TryGetValue(path, out found))
                return found;

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".png"))
                found = LoadTexture(file + ".png");
            else if (File.Exists(file + ".ttf"))
                found = new Font();
            else if (File.Exists(file + ".guiskin"))
                found = LoadSkin(file + ".guiskin");
            else
                return null;

            found.name = Path.GetFileName(path);
            loaded[path] = found;
            return found;
        }

        /// <summary>
        /// Width and height are the big-endian numbers at bytes 16 and 20 of the PNG header.
        /// </summary>
        private static Texture2D LoadTexture(string file)
        {
            var header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
                stream.ReadExactly(header, 0, header.Length);
            return new Texture2D(ReadBigEndian(header, 16), ReadBigEndian(header, 20));
        }

        private static int ReadBigEndian(byte[] bytes, int offset)
        {
            return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
        }

        private static GUISkin LoadSkin(string file)
        {
            var styles = new List<GUIStyle>();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length != 0)
                    styles.Add(new GUIStyle { name = line.Trim() });
            }
            return new GUISkin { customStyles = styles.ToArray() };
        }
    }
}
