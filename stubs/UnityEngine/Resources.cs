// Part of the Unity engine stand-in: Resources.Load (blank sprites/textures, prefabs built from .layout files).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Folder holding the &lt;path&gt;.layout files.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The prefab of that layout (not in the scene), or null if there is no such file.</summary>
        public static Object Load(string path) => LoadPrefab(path);

        /// <summary>Sprite/Texture2D: a blank 64x64 placeholder named after the path; GameObject: the prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // The stub always returns a sprite, named after the path and carrying a new blank
            // texture on each call. Unity's Resources.Load returns null when no asset exists at
            // that path.
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path, texture = Blank(path) } as T;
            // Any Texture type gets the same 64x64 blank Texture2D whatever the path. Unity would
            // load the stored texture or return null.
            if (typeof(Texture).IsAssignableFrom(typeof(T))) return Blank(path) as T;
            return LoadPrefab(path) as T;
        }

        static Texture2D Blank(string path) => new Texture2D { name = path, width = 64, height = 64 };

        static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            // Prefabs are read from text .layout files under root and cached by path. Unity loads
            // them from built asset data.
            string file = Path.Combine(root, path + ".layout");
            if (!File.Exists(file)) return null;
            return prefabs[path] = Layout.Parse(file);
        }
    }

    /// <summary>The layout format: "Name: Component Component @x,y -> Method("arg")", two spaces of indent a level.</summary>
    static class Layout
    {
        static readonly Regex Position = new Regex(@"@\s*([-+0-9.]+)\s*,\s*([-+0-9.]+)");
        static readonly Regex Binding = new Regex(@"^(\w+)\s*(?:\(\s*(?:""([^""]*)"")?\s*\))?$");

        internal static GameObject Parse(string file)
        {
            string[] lines = File.ReadAllLines(file);
            var path = new List<GameObject>();
            GameObject root = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd();
                string text = line.TrimStart();
                if (text.Length == 0 || text.StartsWith("#")) continue;
                string where = file + ":" + (i + 1) + ": ";
                int indent = line.Length - text.Length;
                if (line.Substring(0, indent).Trim(' ').Length != 0 || indent % 2 != 0 || indent / 2 > path.Count)
                    throw new InvalidDataException(where + "indent must be two spaces a level, one level deeper at most");
                int level = indent / 2;
                if (level == 0 && root is not null)
                    throw new InvalidDataException(where + "a second top-level object (a layout has one root)");

                string name = text, rest = "", binding = null;
                int colon = text.IndexOf(':');
                if (colon >= 0) { name = text.Substring(0, colon).Trim(); rest = text.Substring(colon + 1); }
                int arrow = rest.IndexOf("->", StringComparison.Ordinal);
                if (arrow >= 0) { binding = rest.Substring(arrow + 2).Trim(); rest = rest.Substring(0, arrow); }
                if (name.Length == 0) throw new InvalidDataException(where + "object without a name");

                var go = new GameObject(name, false);
                if (level == 0) root = go;
                else go.transform.parent = path[level - 1].transform;
                path.RemoveRange(level, path.Count - level);
                path.Add(go);

                Match pos = Position.Match(rest);
                if (pos.Success)
                {
                    go.transform.localPosition = new Vector3(float.Parse(pos.Groups[1].Value, CultureInfo.InvariantCulture),
                        float.Parse(pos.Groups[2].Value, CultureInfo.InvariantCulture), 0);
                    rest = rest.Remove(pos.Index, pos.Length);
                }
                foreach (string token in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    Type type = typeof(Text).Assembly.GetType("UnityEngine.UI." + token);
                    if (type is null || !typeof(Component).IsAssignableFrom(type))
                        throw new InvalidDataException(where + "unknown component '" + token + "'");
                    go.AddComponent(type);
                }

                if (binding is null) continue;
                Match m = Binding.Match(binding);
                if (!m.Success) throw new InvalidDataException(where + "bad binding '" + binding + "' (want Method or Method(\"arg\"))");
                string argument = m.Groups[2].Success ? m.Groups[2].Value : null;
                Button button = go.GetComponent<Button>();
                Toggle toggle = go.GetComponent<Toggle>();
                if (button is not null) button.onClick.AddPersistentListener(m.Groups[1].Value, argument);
                else if (toggle is not null) toggle.onValueChanged.AddPersistentListener(m.Groups[1].Value, argument);
                else throw new InvalidDataException(where + "'-> " + binding + "' needs a Button or Toggle on the object");
            }
            if (root is null) throw new InvalidDataException(file + ": no object");
            return root;
        }
    }
}
