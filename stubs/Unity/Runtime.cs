// Stand-in for the Unity engine (not Unity itself): Time, Debug, Application, PlayerPrefs, JsonUtility, Resources,
// Screen and the scene manager. PlayerPrefs and saved files live under Application.persistentDataPath, which the
// environment variable UNITY_PERSISTENT_DATA_PATH points at (default: ~/.local/share/bubble-monsters).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        /// <summary>
        /// The context argument is ignored here. Unity uses it to link the log entry to that object
        /// in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Write(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }

        static void Write(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            UnityHost.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public enum TouchScreenKeyboardType { Default, NumberPad, NumbersAndPunctuation }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "bubble-monsters");
                }
                // On a device the folder is always there.
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// These are fixed answers: this stub always reports Android and a mobile platform. Unity
        /// reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static int targetFrameRate = 30;

        /// <summary>
        /// OpenURL, CaptureScreenshot and Quit only write a log line here. Unity opens the link,
        /// saves the image or closes the player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot " + filename); }
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    /// <summary>Kept in a file under persistentDataPath, written at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static PlayerPrefs() { Load(); }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until Save is
        /// called or the application quits normally.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }
        static string Get(string key, char kind)
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields makes public fields serialise, as in Unity. System.Text.Json also writes
        /// and reads public properties, which Unity's JsonUtility skips.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class ResourceRequest { }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!Engine.resources.TryGetValue(path, out asset)) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static ResourceRequest UnloadUnusedAssets() { return new ResourceRequest(); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain settable fields with fixed starting values. Unity's Screen.width and
        /// Screen.height are read-only and follow the actual display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 320;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;

        public string name { get { return data == null ? null : data.name; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public bool isLoaded { get { return data != null && data.loaded && (Engine.scenes.Contains(data) || data == Engine.keptScene); } }
        public bool IsValid() { return data != null && (Engine.scenes.Contains(data) || data == Engine.keptScene); }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects()) if (go.transform.parent == null && go.scene == data) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.scenes.Count; } }

        /// <summary>As in Unity, the load takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode); }

        public static Scene GetActiveScene() { return new Scene { data = Engine.activeScene }; }
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in Engine.scenes) if (s.name == name) return new Scene { data = s };
            return new Scene();
        }
        public static Scene GetSceneAt(int index) { return new Scene { data = Engine.scenes[index] }; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { return Engine.UnloadScene(GetSceneByName(sceneName).data); }
        [Obsolete] public static bool UnloadScene(Scene scene) { return Engine.UnloadScene(scene.data); }
    }
}

