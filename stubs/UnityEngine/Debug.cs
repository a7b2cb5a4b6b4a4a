// Stand-in for Unity's UnityEngine.Debug: log messages printed to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context object is ignored and only the message is printed. Unity also uses the
        /// context to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }
}
