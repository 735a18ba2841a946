// Stand-in for UnityEngine.Time (no engine here): follows the fixed-length frames the host steps, so runs are repeatable.
namespace UnityEngine
{
    public class Time
    {
        private static float scale = 1f;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float smoothDeltaTime
        {
            // Returns deltaTime unsmoothed in this stub, unlike Unity, which smooths it over
            // recent frames.
            get { return deltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float realtimeSinceStartup { get; private set; }

        public static float unscaledTime
        {
            get { return realtimeSinceStartup; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static float levelLoadTime;

        internal static void Advance(float frameLength)
        {
            frameCount++;
            unscaledDeltaTime = frameLength;
            deltaTime = frameLength * scale;
            time += deltaTime;
            realtimeSinceStartup += frameLength;
        }
    }
}
