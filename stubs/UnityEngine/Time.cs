// Stand-in for the Unity engine's Time: game time advanced by the host's frames, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _timeSinceLevelLoad;
        private static double _realtime;

        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        public static float time { get { return (float)_time; } }
        public static float timeSinceLevelLoad { get { return (float)_timeSinceLevelLoad; } }
        public static float realtimeSinceStartup { get { return (float)_realtime; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            fixedDeltaTime = deltaTime;
            _time += deltaTime;
            _timeSinceLevelLoad += deltaTime;
            _realtime += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = 0;
            _timeSinceLevelLoad = 0;
            _realtime = 0;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
