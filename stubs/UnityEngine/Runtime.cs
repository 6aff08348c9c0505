// Stand-in for Unity's runtime services: Time, Application (scenes, persistentDataPath, quit),
// Screen, Debug, PlayerPrefs kept in a file, Resources with blank placeholders, and Random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// fixedDeltaTime has no setter here; in Unity it can be set to change the physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return PlayerLoop.Step; } }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
        }
    }

    public static class Application
    {
        /// <summary>The folder named by the environment setting UNITY_PERSISTENT_DATA_PATH, else
        /// the user's local application data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Carnival");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always Android, whatever the host, unlike Unity, which reports the platform the player
        /// is running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            PlayerLoop.LoadedScene = levelName;
            Debug.Log("[player] LoadLevel " + levelName);
            // Old root objects are destroyed at once here, while Unity keeps the old scene until
            // the new one has loaded.
            foreach (GameObject go in PlayerLoop.LiveObjects())
                if (go.transform.parent == null && !go.keptOnLoad) Object.Destroy(go);
            return new AsyncOperation { doneFrame = PlayerLoop.frameCount + 1 };
        }

        /// <summary>
        /// The index is used as a scene name, unlike Unity, which loads the scene at that build
        /// index.
        /// </summary>
        public static void LoadLevel(int index) { LoadLevelAsync(index.ToString()); }

        public static void Quit() { PlayerLoop.Quit(); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        /// <summary>A fixed phone resolution, portrait.</summary>
        const int PhoneWidth = 720, PhoneHeight = 1280;
        static int w = PhoneWidth, h = PhoneHeight;
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
        }

        internal static void Reset() { w = PhoneWidth; h = PhoneHeight; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, false); }
        public static void LogWarning(object message) { Write("Warning: " + message, false); }
        public static void LogError(object message) { Write("Error: " + message, true); }

        static void Write(object message, bool error)
        {
            string line = message == null ? "Null" : message.ToString();
            Console.WriteLine(line);
            PlayerLoop.Log.Add(line);
            if (error) PlayerLoop.Errors.Add(line);
        }
    }

    /// <summary>Prefs kept in the file PlayerPrefs.txt under persistentDataPath, one typed entry a
    /// line, written on every change. Reading a key under another type gives the default, as Unity.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> prefs;
        static string file;

        internal static void Reload() { prefs = null; }

        static Dictionary<string, KeyValuePair<char, string>> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (prefs != null && path == file) return prefs;
                file = path;
                prefs = new Dictionary<string, KeyValuePair<char, string>>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3) prefs[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                    }
                return prefs;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        static void Set(string key, char type, string value)
        {
            Prefs[key] = new KeyValuePair<char, string>(type, value);
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> e in prefs)
                b.Append(e.Value.Key).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
            File.WriteAllText(file, b.ToString());
        }

        static string Get(string key, char type)
        {
            KeyValuePair<char, string> e;
            return Prefs.TryGetValue(key, out e) && e.Key == type ? e.Value : null;
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
    }

    public static class Resources
    {
        /// <summary>The asset registered at path, else a blank placeholder of the asked type named
        /// after the path's last part (kept, so the same path gives the same placeholder).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (PlayerLoop.assets.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            // A missing path gives a new placeholder here, not null as in Unity.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
                asset = new GameObject(name, false);
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                asset = new GameObject(name, false).AddComponent(systemTypeInstance);
            else
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.name = name;
            }
            PlayerLoop.assets[path] = asset;
            return asset;
        }

        /// <summary>Every registered asset in the folder at path.</summary>
        public static Object[] LoadAll(string path)
        {
            List<Object> found = new List<Object>();
            string folder = path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> e in PlayerLoop.assets)
                if (e.Key.StartsWith(folder) && e.Key.IndexOf('/', folder.Length) < 0) found.Add(e.Value);
            return found.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here; Unity frees the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { doneFrame = PlayerLoop.frameCount + 1 }; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static int seed { set { rng = new System.Random(value); } }

        /// <summary>
        /// Random.value and the float Range never reach their upper bound here, while Unity's can
        /// return it, both bounds being inclusive.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }

        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }

        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }
}
