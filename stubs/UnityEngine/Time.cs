// Stand-in for Unity's Time (UnityEngine): a fixed 1/60 s frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double t, unscaled;

        public static float time => (float)t;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime => 1 / 60f;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime => (float)unscaled;
        public static float realtimeSinceStartup => (float)unscaled;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            deltaTime = fixedDeltaTime * timeScale;
            unscaledDeltaTime = fixedDeltaTime;
        }

        internal static void EndFrame()
        {
            t += deltaTime;
            unscaled += unscaledDeltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            t = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }
}
