// Stand-in for Unity's Debug, Application, Screen and SystemInfo: logging to stderr with the log events, a desktop player with a local data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static string dataPath;

        // The data folder behind Application.persistentDataPath and PlayerPrefs; created on demand.
        public static string DataPath
        {
            get { return dataPath ?? Path.Combine(AppContext.BaseDirectory, "data"); }
            set { dataPath = value; }
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static partial class Debug
    {
        [ThreadStatic] static bool inCallback;

        /// <summary>
        /// Always true in this stub, while Unity gives true only in development builds and in the
        /// Editor.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the console entry to that object
        /// in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message); }
        public static void LogAssertion(object message, Object context) { Write(LogType.Assert, message); }

        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            string condition = exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, condition, exception.ToString(), exception.StackTrace ?? "");
        }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args)); }

        /// <summary>
        /// Every DrawLine and DrawRay overload, Break and ClearDeveloperConsole do nothing here,
        /// while Unity draws in the Scene view, pauses the Editor or clears the console.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = "";
            if (type == LogType.Error || type == LogType.Assert)
                stack = new System.Diagnostics.StackTrace(2, false).ToString();
            Emit(type, text, text, stack);
        }

        static void Emit(LogType type, string condition, string printed, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Log: prefix = "[Log] "; break;
                case LogType.Warning: prefix = "[Warning] "; break;
                default: prefix = "[Error] "; break;
            }
            // Every message goes to standard error with a prefix, where a Unity player writes to
            // its log file.
            Console.Error.WriteLine(prefix + printed);
            if (inCallback) return;
            inCallback = true;
            try
            {
                // Both log events are raised on the calling thread here; Unity raises
                // logMessageReceived only on the main thread.
                Application.RaiseLog(condition, stackTrace, type);
            }
            finally
            {
                inCallback = false;
            }
        }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        // Set by Quit(); the host ends its loop when it sees it. EngineHost.Reset clears it.
        public static bool quitRequested { get; set; }
        // The last URL given to OpenURL.
        public static string lastOpenedURL { get; private set; }

        // A desktop player; a test may set a phone to reach the store paths.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }

        public static string persistentDataPath { get { return DataFolder(); } }
        /// <summary>
        /// Unity gives separate folders for temporaryCachePath, dataPath and streamingAssetsPath,
        /// but all three return the same data folder in this stub.
        /// </summary>
        public static string temporaryCachePath { get { return DataFolder(); } }
        public static string dataPath { get { return DataFolder(); } }
        public static string streamingAssetsPath { get { return DataFolder(); } }

        static string DataFolder()
        {
            string path = EngineHost.DataPath;
            Directory.CreateDirectory(path);
            return path;
        }

        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string bundleIdentifier { get { return identifier; } set { identifier = value; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static string unityVersion { get { return "5.6.0f1"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;

        public static void Quit()
        {
            // Only sets the flag, where Unity closes the player itself.
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Records and prints the URL instead of opening it in the system browser as Unity
            // does.
            lastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null)
            {
                try { threaded(condition, stackTrace, type); } catch (Exception e) { Console.Error.WriteLine("[Error] log callback: " + e.Message); }
            }
            LogCallback main = logMessageReceived;
            if (main != null)
            {
                try { main(condition, stackTrace, type); } catch (Exception e) { Console.Error.WriteLine("[Error] log callback: " + e.Message); }
            }
        }
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static partial class Screen
    {
        static int screenWidth = 640;
        static int screenHeight = 960;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
        /// <summary>
        /// A fixed value here, not the display's real density as in Unity.
        /// </summary>
        public static float dpi { get { return 326f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0f, 0f, screenWidth, screenHeight); } }
        public static Resolution currentResolution
        {
            get { return new Resolution { width = screenWidth, height = screenHeight, refreshRate = 60 }; }
        }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            screenWidth = width;
            screenHeight = height;
            fullScreen = fullscreen;
        }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // The preferred refresh rate is dropped, while Unity tries to apply it.
            SetResolution(width, height, fullscreen);
        }
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // stable across runs (string.GetHashCode is not)
                uint h = 2166136261;
                // Derived from the machine name only, so two machines with the same name share an
                // id, unlike Unity's per-device id.
                foreach (char c in Environment.MachineName) h = (h ^ c) * 16777619;
                return "device-" + h.ToString("x8");
            }
        }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "CPU"; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int maxTextureSize { get { return 4096; } }
        public static bool supportsVibration { get { return false; } }
    }
}
