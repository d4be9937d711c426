// Stand-in for the engine's Application, Screen, SystemInfo, Handheld, Network and device enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "engine-data");
        /// <summary>Opened URLs, in order (nothing is opened).</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void SetPersistentDataPath(string path) { s_DataPath = path; Directory.CreateDirectory(path); }
        public static string persistentDataPath { get { return s_DataPath; } }
        public static string temporaryCachePath { get { return s_DataPath; } }
        public static string dataPath { get { return s_DataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(s_DataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string bundleIdentifier { get; set; } = "game.client";
        public static string identifier { get { return bundleIdentifier; } }
        public static string unityVersion { get { return "5.0.0"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>Set when the game calls Quit (the start decides what to do).</summary>
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        public static void Quit() { quitRequested = true; quitting?.Invoke(); }
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
        /// <summary>Builds a scene by name; set by the start (the Player), which owns the scenes.</summary>
        public static Action<string> sceneLoader;
        public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); sceneLoader?.Invoke(name); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 2048; } }
        public static string deviceUniqueIdentifier { get; set; } = "device-0001";
        public static string deviceModel { get { return "Stand-in"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }
        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }
        public static void Vibrate() { }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get { return "127.0.0.1"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    // Stand-in for the platform's Java bridge: records the class and arguments, calls do nothing.
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public readonly object[] args;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }
}
