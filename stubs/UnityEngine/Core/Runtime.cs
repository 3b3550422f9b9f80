// Stand-in for UnityEngine: Application, Time, Debug (prints), Screen and SystemInfo.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only some of Unity's platforms are declared, each with the number Unity gives it.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;

        public static string dataPath => AppContext.BaseDirectory;

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static RuntimePlatform platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Always "1.0", where Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version => "1.0";

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only prints the URL; Unity opens it in the system's browser or other handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only sets Engine.QuitRequested and prints, where Unity shuts the running player down.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Console.Out.WriteLine("Application.Quit");
        }
    }

    public static class Time
    {
        static float timeValue, deltaValue;
        internal static bool inFixedStep;

        // During FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
        public static float time
        {
            get { return inFixedStep ? fixedTime : timeValue; }
            internal set { timeValue = value; }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : deltaValue; }
            internal set { deltaValue = value; }
        }

        public static float fixedTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        // Simulated: advances by Engine.FrameTime each frame.
        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeValue = deltaValue = 0f;
            fixedTime = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            inFixedStep = false;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        static string Text(object message)
        {
            return message == null || message is Object o && o == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        // Also kept in Engine.Errors.
        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Console.Out.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at a fixed 1280 by 720 and changes only through SetResolution, where
        /// Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SystemInfo
    {
        // Stable for this machine and user; host or tests may set another device.
        public static string deviceUniqueIdentifier { get; set; } = Convert.ToHexString(
            SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

        public static string deviceModel => "PC";

        public static string deviceName => Environment.MachineName;

        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}
