// Stand-in for Unity's Application, Screen and Random. OpenURL records and prints the address instead of opening a browser.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        internal static bool _quitting;
        internal static readonly List<string> _openedUrls = new List<string>();

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        // The stand-in runs the desktop build, so it answers as the Windows player that the game was built for, unless
        // UNITY_PLATFORM names another (e.g. Android, to take a phone's paths).
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform named;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out named) ? named : RuntimePlatform.WindowsPlayer;
            }
        }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "stand-in"; } }

        public static string productName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : "Player";
            }
        }

        public static string companyName { get { return "DefaultCompany"; } }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        // UNITY_PERSISTENT_DATA_PATH points it elsewhere (tests use a temporary folder).
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static void OpenURL(string url)
        {
            _openedUrls.Add(url);
            Player.Output.WriteLine("[OpenURL] " + url);
        }

        public static void ExternalEval(string script) { }

        // Nothing is rendered, so the screenshot is a blank image of the screen's size. A relative name is written
        // under persistentDataPath, where the player keeps what it saves.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        public static void Quit()
        {
            if (_quitting) return;
            foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                if (!mb._destroyed) Engine.CallMethod(mb, "OnApplicationQuit", null);
            _quitting = true;
        }

        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
    }

    [Serializable]
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static int _width = 1920;
        static int _height = 1080;

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = _width, height = _height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }
    }

    // Seeded from UNITY_RANDOM_SEED when it is set, so that runs can be repeated.
    public static class Random
    {
        static System.Random _random = Create();

        static System.Random Create()
        {
            int seed;
            string setting = Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED");
            return int.TryParse(setting, out seed) ? new System.Random(seed) : new System.Random();
        }

        public static void InitState(int seed) { _random = new System.Random(seed); }

        public static int seed { set { InitState(value); } }

        public static float value { get { return (float)_random.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r, z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
    }
}
