// Stand-in for Unity's UnityEngine.Time (engine stand-in, not Unity's code); EngineLoop advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta, fixedStepTime;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time { get; internal set; }
        public static float fixedTime => fixedStepTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - EngineLoop.levelLoadTime;
        public static int frameCount { get; internal set; }
    }
}
