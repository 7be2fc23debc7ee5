// Stand-in for the Unity engine's Time: game time advanced by the host's frames, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _timeSinceLevelLoad;

        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        public static float time { get { return (float)_time; } }
        public static float timeSinceLevelLoad { get { return (float)_timeSinceLevelLoad; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            // Here fixedDeltaTime follows each frame's scaled time, while in Unity it keeps its
            // set step.
            fixedDeltaTime = deltaTime;
            _time += deltaTime;
            _timeSinceLevelLoad += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            _time = 0;
            _timeSinceLevelLoad = 0;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
