// Stand-in for the engine's Time: a clock advanced by EngineLoop.Tick (scaled and unscaled).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
            // deltaTime is not capped by a maximumDeltaTime as it is in the engine.
            deltaTime = dt * timeScale; time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0; timeScale = 1f;
        }
    }
}
