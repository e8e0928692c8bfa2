// Stand-in for the Unity engine: Debug (console logging) and Application (play-mode flags).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// The stub always returns false, while Unity returns true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;

        public static bool isEditor => false;
    }
}
