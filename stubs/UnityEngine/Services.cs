// Stand-in of the engine's services (time, input, screen, application, saved settings, logging, resources, web
// requests, scenes, sign-in and leaderboards, Unity Ads, analytics, the Android bridge): the engine, the device and
// those services can't be had here. What would reach a device or a service is printed instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        static bool pressed;
        internal static bool down, up;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever reported in this stub, so any other button reads as not pressed;
        /// Unity also reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (pressed || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Set(Vector3 position, bool press)
        {
            mousePosition = position;
            if (press && !pressed) down = true;
            if (!press && pressed) up = true;
            pressed = press;
        }
        internal static void EndFrame() { down = up = false; }
        internal static void Reset() { pressed = down = up = false; mousePosition = Vector3.zero; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, whatever the window; in Unity width and height give
        /// the current screen's size in pixels.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        static string dataFolder = Path.Combine(Path.GetTempPath(), "game-data");
        /// <summary>
        /// isEditor is always false and platform always LinuxPlayer in this stub; Unity reports
        /// where the game actually runs.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>The data folder; the start sets it.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataFolder); return dataFolder; }
            // Unity's persistentDataPath is read-only; this stub lets the host set it, and setting
            // it drops the cached PlayerPrefs so that they are read again from the new folder.
            set { dataFolder = Path.GetFullPath(value); PlayerPrefs.Reload(); }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.Company.ProductName";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only prints the address; Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    /// <summary>Saved settings, kept in PlayerPrefs.txt in the data folder and written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    /// <summary>Logs go to the error stream, so that standard output keeps what the user sees.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e)
        {
            EngineHost.Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => EngineHost.Resource(path);

        /// <summary>Every live object of the type, inactive ones too, in an array made as T[].</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Object[] found = type == typeof(GameObject) ? EngineHost.Live().ToArray<Object>()
                : EngineHost.Live().SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray<Object>();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    /// <summary>A real HTTP GET, done when it is made: it is finished at once.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        /// <summary>
        /// Unlike Unity's WWW, which downloads in the background while isDone stays false, this
        /// constructor blocks until the answer is read, up to the client's 10-second timeout.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
        // The answer is read whole when the request is made, so nothing is left to release.
        public void Dispose() { }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }

    /// <summary>The Android bridge: each call is printed, as the device would receive it.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string method, params object[] args) { Print(method, args); }
        /// <summary>
        /// Nothing reaches Java in this stub: Call&lt;T&gt; returns a new AndroidJavaObject named
        /// after this class when T is AndroidJavaObject, and default(T) otherwise, where Unity
        /// returns the Java method's result.
        /// </summary>
        public T Call<T>(string method, params object[] args) { Print(method, args); return Make<T>(className); }
        public T CallStatic<T>(string method, params object[] args) { Print(method, args); return Make<T>(className + "." + method); }
        /// <summary>
        /// GetStatic&lt;string&gt; returns the field's name itself, not its value, which Unity
        /// would read from the Java class.
        /// </summary>
        public T GetStatic<T>(string field) => typeof(T) == typeof(string) ? (T)(object)field : Make<T>(className + "." + field);
        static T Make<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        void Print(string method, object[] args) { Console.WriteLine("[android] " + className + "." + method + "(" + string.Join(", ", args) + ")"); }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class GUIStyleState { public Color textColor; }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Immediate-mode labels: this frame's are kept for the screen dump, as nothing is drawn.</summary>
    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public static IReadOnlyList<string> Labels => labels;
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier { Tier1, Tier2, Tier3 }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>A scene is loaded at the start of the next frame; the kept objects stay.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
        public static Scene GetActiveScene() => EngineHost.activeScene;
        internal static void Loaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void Reset() { sceneLoaded = null; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    /// <summary>Sign-in on this device: it always succeeds, with the name the host sets; scores are kept in memory,
    /// the best of each user per board.</summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        public static string signInName = "Player";
        static bool signedIn;
        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        internal static void Reset() { signedIn = false; boards.Clear(); Social.Active = new Local(); }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;
        public string userName => signedIn ? signInName : string.Empty;

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Console.WriteLine("[sign-in] " + signInName);
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!signedIn) { callback?.Invoke(false); return; }
            if (!boards.TryGetValue(board, out Dictionary<string, long> scores)) boards[board] = scores = new Dictionary<string, long>();
            if (!scores.TryGetValue(userName, out long old) || score > old) scores[userName] = score;
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            Console.WriteLine("[leaderboard " + board + "]");
            if (!boards.TryGetValue(board, out Dictionary<string, long> scores)) return;
            int rank = 1;
            foreach (KeyValuePair<string, long> s in scores.OrderByDescending(s => s.Value))
                Console.WriteLine("  " + rank++ + ". " + s.Key + ": " + s.Value);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local { }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    /// <summary>Rewarded video: ready once initialised, it reports Finished unless the host chose another result
    /// for the next show.</summary>
    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; set; }
        public static ShowResult nextResult = ShowResult.Finished;

        internal static void Reset() { isInitialized = false; nextResult = ShowResult.Finished; }
        public static void Initialize(string gameId) { isInitialized = true; }
        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            Console.WriteLine("[ads] video " + placementId + ": " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            Console.WriteLine("[analytics] " + name + " " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
