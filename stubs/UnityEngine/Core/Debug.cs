// Stand-in for Unity's UnityEngine.Debug and LogType (engine stand-in, not Unity's code).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Printed to standard output and Logged, not Unity's Console.
        /// </summary>
        public static void Log(object message) => EngineLoop.Log(LogType.Log, message);
        public static void LogWarning(object message) => EngineLoop.Log(LogType.Warning, message);
        public static void LogError(object message) => EngineLoop.Log(LogType.Error, message);
        public static void LogException(Exception exception) => EngineLoop.Log(LogType.Exception, exception);
    }
}
