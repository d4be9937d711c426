// Stand-in for the engine's Application, Screen, SystemInfo, Handheld, Network and the platform's Java bridge.
using System;
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority { Normal = 2, High = 4 }

    public static class Application
    {
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "engine-data");

        public static void SetPersistentDataPath(string path) { s_DataPath = path; Directory.CreateDirectory(path); }
        public static string persistentDataPath { get { return s_DataPath; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>Set when the game calls Quit (the start decides what to do).</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }

        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Set by the start: builds the named scene's objects when the game loads a level.</summary>
        public static Action<string> sceneBuilder;
        // The level changes at the end of the frame: objects not kept by DontDestroyOnLoad are destroyed, then the scene is built.
        public static void LoadLevel(string name) { EngineLoop.s_PendingLevel = name; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class SystemInfo { public static int systemMemorySize { get { return 2048; } } }

    public static class Handheld
    {
        public static bool activityIndicatorShown { get; private set; }
        public static void StartActivityIndicator() { activityIndicatorShown = true; }
        public static void StopActivityIndicator() { activityIndicatorShown = false; }
    }

    public struct NetworkPlayer { public string ipAddress { get { return "127.0.0.1"; } } }

    public static class Network { public static NetworkPlayer player { get { return new NetworkPlayer(); } } }

    // The platform's Java bridge: records the class and arguments; calls do nothing.
    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;
        public readonly object[] args;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
        public void Call(string methodName, params object[] args) { }
        public void Dispose() { }
    }
}
