// Stand-in for Unity's UnityEngine.Time (engine stand-in, not Unity's code); EngineLoop advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }
}
