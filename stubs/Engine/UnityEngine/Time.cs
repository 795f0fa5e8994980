// Stand-in for UnityEngine.Time, Debug and Screen: frame time from the player loop, the log on
// standard output, and a fixed 1136x640 screen. Written for this project from the game's calls.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// The stopwatch starts when this class is first initialized, not when the process starts
        /// as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
    }

    public static class Debug
    {

        // Where the log goes; the player leaves it on standard output.
        public static Action<string> logHandler = s => Console.WriteLine(s);

        public static void Log(object message) { logHandler("" + message); }
        /// <summary>
        /// The context object is ignored in every overload that takes one.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { logHandler("[warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { logHandler("[error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { logHandler("[exception] " + exception); }
        /// <summary>
        /// The DrawLine overloads draw nothing here, unlike Unity, where they draw in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        /// <summary>
        /// Break does not pause anything here, unlike Unity, where it pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
}
