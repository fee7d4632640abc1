// Stand-in for the game engine's small statics (Debug, Time, Application, Screen, GUI) and inspector attributes: only what the game's scripts and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
    }

    // Simulated time: 60 frames a second, never read from the clock.
    public static class Time
    {
        internal static double now;
        internal static bool inFixedStep;
        static float frameDelta = 1f / EngineLoop.FramesPerSecond;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => 1f / EngineLoop.FramesPerSecond;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = timeScale / EngineLoop.FramesPerSecond;
            now += frameDelta;
        }

        internal static void Reset()
        {
            now = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameDelta = 1f / EngineLoop.FramesPerSecond;
            inFixedStep = false;
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always LinuxPlayer here, whatever the host; Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // The host ends the run; quitting from a script does nothing here.
        public static void Quit() { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here, where Unity reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        // The text of every label drawn this frame (cleared before each frame's OnGUI).
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity's attribute keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
