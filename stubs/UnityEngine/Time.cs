// Stand-in for Unity's UnityEngine.Time: frame clock advanced by PlayerLoop; scaled by timeScale; deltaTime is the fixed step inside FixedUpdate.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal static double _time;
        internal static double _fixedTime;
        internal static float _deltaTime;
        internal static bool _inFixedStep;
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = 0.02f;

        public static float time
        {
            get { return (float)(_inFixedStep ? _fixedTime : _time); }
        }

        public static float deltaTime
        {
            get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        internal static void BeginFrame()
        {
            // Every frame lasts a fixed 1/60 s of scaled time, unlike Unity, which measures the
            // real time between frames.
            _deltaTime = FrameTime * _timeScale;
            _time += _deltaTime;
        }
    }
}
