// Stand-in for Unity's UnityEngine.Debug and LogType (engine stand-in, not Unity's code).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        public static void Log(object message) => EngineLoop.Log(LogType.Log, message);
        public static void Log(object message, Object context) => EngineLoop.Log(LogType.Log, message);
        public static void LogWarning(object message) => EngineLoop.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => EngineLoop.Log(LogType.Warning, message);
        public static void LogError(object message) => EngineLoop.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => EngineLoop.Log(LogType.Error, message);
        public static void LogException(Exception exception) => EngineLoop.Log(LogType.Exception, exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }
}
