// Stand-in for Unity's Debug and ILogger (UnityEngine): logs go to standard output.
using System;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        /// <summary>
        /// Internal here, while Unity's LogWarning and LogError are public, so scripts can't call
        /// them.
        /// </summary>
        internal static void LogWarning(object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine("Warning: " + message);
        }

        internal static void LogError(object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine("Error: " + message);
        }
    }
}
