// Stand-in for UnityEngine.Time, on the frame clock that Engine advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        /// <summary>
        /// Here this moves only in frame steps, as unscaledTime does; Unity reads the real clock,
        /// which also changes within a frame.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
        public static int frameCount => Engine.frameCount;

        public static float fixedDeltaTime
        {
            get { return Engine.fixedDeltaTime; }
            set { Engine.fixedDeltaTime = Mathf.Max(0.0001f, value); }
        }

        public static float timeScale
        {
            get { return Engine.timeScale; }
            set { Engine.timeScale = Mathf.Max(0f, value); }
        }
    }
}
