// Stand-in for Unity's Time (UnityEngine): a fixed 1/60 s frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double t;

        public static float time => (float)t;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Fixed at 1/60 here; Unity's is settable and defaults to 0.02.
        /// </summary>
        public static float fixedDeltaTime => 1 / 60f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            deltaTime = fixedDeltaTime * timeScale;
        }

        internal static void EndFrame()
        {
            t += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            t = 0;
            deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }
}
