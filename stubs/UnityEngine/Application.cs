// Stand-in for the Unity engine: Application, Resources, PlayerPrefs, Screen, Debug, Handheld and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage { English = 10, French = 14, German = 15 }
    public enum FullScreenMovieControlMode { CancelOnInput = 2 }
    public enum FullScreenMovieScalingMode { AspectFill = 2 }
    public enum TextAnchor { MiddleCenter = 4 }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        /// <summary>
        /// Always false in this stub, unlike Unity, which gives true when running inside the
        /// Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                // Taken from the LANG environment variable, mapping only French and German and
                // otherwise English; Unity asks the operating system.
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("fr")) return SystemLanguage.French;
                if (lang.StartsWith("de")) return SystemLanguage.German;
                return SystemLanguage.English;
            }
        }

        public static void LoadLevel(int index) { Engine.LoadLevel(Engine.SceneName(index) ?? ("#" + index)); }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevelAsync(name, true); }
        /// <summary>
        /// Only prints the URL; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[url] " + url); }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // Plays nothing and always reports true, unlike Unity, which plays the movie on
            // handheld devices.
            Console.Out.WriteLine("[movie] " + path);
            return true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1024 by 768 unless the host sets it, unlike Unity's real screen or window size.
        /// </summary>
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        internal static void Reset() { width = 1024; height = 768; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class Debug
    {
        static string Line(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            // Writes to standard output with newlines flattened to spaces; Unity's console keeps
            // them and adds a stack trace.
            return s.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        }
        public static void Log(object message) { Console.Out.WriteLine(Line(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Line(message)); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Line(message)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        // Host: registers an asset under a Resources path; a GameObject becomes a prefab (out of the scene).
        public static void Register(string path, Object asset)
        {
            List<Object> l;
            if (!assets.TryGetValue(path, out l)) assets[path] = l = new List<Object>();
            l.Remove(asset);
            l.Insert(0, asset);
            GameObject go = asset as GameObject;
            if (go != null)
            {
                if (go.tr.parentTr != null) { go.tr.parentTr.children.Remove(go.tr); go.tr.parentTr = null; }
                foreach (Transform t in go.tr.Subtree()) { t.go.isAsset = true; Engine.Unregister(t.go); }
            }
        }
        internal static IEnumerable<GameObject> AssetObjects()
        {
            return assets.Values.SelectMany(l => l).OfType<GameObject>().SelectMany(g => g.tr.Subtree().Select(t => t.go)).ToList();
        }
        internal static void Clear() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            List<Object> l;
            if (assets.TryGetValue(path, out l))
                foreach (Object o in l)
                {
                    if (!Object.Alive(o)) continue;
                    if (type.IsInstanceOfType(o)) return o;
                    if (o is GameObject && typeof(Component).IsAssignableFrom(type))
                    {
                        Component c = ((GameObject)o).GetComponent(type);
                        if (c != null) return c;
                    }
                }
            // Unregistered paths fall back to a text file in the base directory's Resources
            // folder, any extension; Unity reads only built Resources assets.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir, file + ".*").OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
            if (found == null) return null;
            return new TextAsset(File.ReadAllText(found)) { name = file };
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        // Engine.LoadPrefs: sets the backing file and reads it (null: in memory only).
        internal static void Load(string path)
        {
            values.Clear();
            file = path;
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unescape(p[1]), v = Unescape(p[2]);
                if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[key] = v;
            }
        }
        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else b.Append(c);
            }
            return b.ToString();
        }
        static void Write()
        {
            if (file == null) return;
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                         : kv.Value is int ? ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
                b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(file, b.ToString());
        }

        /// <summary>
        /// Each Set rewrites the whole backing file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { values[key] = value ?? ""; Write(); }
        public static void SetInt(string key, int value) { values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { values[key] = value; Write(); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void Save() { Write(); }
    }

    // ------------------------------------------------------------------ immediate-mode GUI (draws nothing)
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUILayout
    {
        static List<string> pendingClicks = new List<string>();
        static List<string> activeClicks = new List<string>();
        // Host: what the last OnGUI pass drew, as "gui button TEXT" and "gui field TEXT".
        public static readonly List<string> Drawn = new List<string>();

        // Host: GUILayout.Button(text) returns true once, in the first OnGUI pass after this call.
        public static void Click(string text) { pendingClicks.Add(text); }
        internal static void BeginFrame() { activeClicks = pendingClicks; pendingClicks = new List<string>(); Drawn.Clear(); }
        internal static void ClearClicks() { activeClicks.Clear(); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static bool Button(string text, params GUILayoutOption[] options) { Drawn.Add("gui button " + text); return text != null && activeClicks.Remove(text); }
        /// <summary>
        /// Returns the text unchanged, so no typing ever reaches the caller, unlike Unity's
        /// editable field.
        /// </summary>
        public static string TextField(string text, params GUILayoutOption[] options) { Drawn.Add("gui field " + text); return text; }
        /// <summary>
        /// The height is ignored; the option carries nothing.
        /// </summary>
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
