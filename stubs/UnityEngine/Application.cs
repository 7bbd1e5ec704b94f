// Stand-in for the Unity engine: Application, Resources, PlayerPrefs, Screen, Debug, Handheld and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown = 40, Hungarian = 18
    }
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int loadedLevel { get { return Engine.SceneIndex(Engine.loadedLevelName); } }
        public static int levelCount { get { return Engine.SceneNames.Count; } }
        public static bool isLoadingLevel { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string version { get { return "1.0"; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("fr")) return SystemLanguage.French;
                if (lang.StartsWith("de")) return SystemLanguage.German;
                return SystemLanguage.English;
            }
        }

        public static void LoadLevel(int index) { Engine.LoadLevel(Engine.SceneName(index) ?? ("#" + index), false); }
        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
        public static void LoadLevelAdditive(int index) { Engine.LoadLevel(Engine.SceneName(index) ?? ("#" + index), true); }
        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevelAsync(Engine.SceneName(index) ?? ("#" + index), false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.LoadLevelAsync(Engine.SceneName(index) ?? ("#" + index), true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevelAsync(name, true); }
        public static void OpenURL(string url) { Console.Out.WriteLine("[url] " + url); }
        public static void Quit() { Console.Out.WriteLine("[quit]"); }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path) { Console.Out.WriteLine("[movie] " + path); return true; }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return PlayFullScreenMovie(path); }
        public static void Vibrate() { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static float dpi { get { return 160f; } }
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        internal static void Reset() { width = 1024; height = 768; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class Debug
    {
        static string Line(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            return s.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
        }
        public static void Log(object message) { Console.Out.WriteLine(Line(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Line(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Line(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { LogError(e.GetType().Name + ": " + e.Message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
        public static bool isDebugBuild { get { return true; } }
    }

    public class TextAsset : Object
    {
        string content = "";
        public TextAsset() { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } set { content = value ?? ""; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>Host: registers an asset under a Resources path; a GameObject becomes a prefab (out of the scene).</summary>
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
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string found = Directory.GetFiles(dir, file + ".*").OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file);
            if (found == null) return null;
            return new TextAsset(File.ReadAllText(found)) { name = file };
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/') + "/";
            return assets.Where(kv => kv.Key == path || kv.Key.StartsWith(prefix)).SelectMany(kv => kv.Value).Where(o => Object.Alive(o) && type.IsInstanceOfType(o)).ToArray();
        }
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object asset) { }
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

        public static void SetString(string key, string value) { values[key] = value ?? ""; Write(); }
        public static void SetInt(string key, int value) { values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { values[key] = value; Write(); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Write(); }
        public static void DeleteAll() { values.Clear(); Write(); }
        public static void Save() { Write(); }
    }

    // ------------------------------------------------------------------ immediate-mode GUI (draws nothing)
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { alignment = other.alignment; normal.textColor = other.normal.textColor; fontSize = other.fontSize; wordWrap = other.wordWrap; }
    }
    public class GUIContent
    {
        public string text;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }
    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle();
    }
    public sealed class GUILayoutOption
    {
        internal readonly string kind; internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Button(Rect position, string text) { return GUILayout.Consume(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return GUILayout.Consume(text); }
        public static string TextField(Rect position, string text) { return text; }
    }

    public static class GUILayout
    {
        static List<string> pendingClicks = new List<string>();
        static List<string> activeClicks = new List<string>();

        /// <summary>Host: GUILayout.Button(text) returns true once, in the first OnGUI pass after this call.</summary>
        public static void Click(string text) { pendingClicks.Add(text); }
        internal static void BeginFrame() { activeClicks = pendingClicks; pendingClicks = new List<string>(); }
        internal static void ClearClicks() { activeClicks.Clear(); }
        internal static bool Consume(string text) { return text != null && activeClicks.Remove(text); }

        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return Consume(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Consume(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Consume(text) ? !value : value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption("minWidth", width); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandWidth", expand ? 1 : 0); }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyDown(string key) { return false; }
        public static float GetAxis(string axis) { return 0f; }
    }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }
}
