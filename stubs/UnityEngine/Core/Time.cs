// Stand-in for Unity's UnityEngine.Time: simulated time, advanced by PlayerLoop.frame() in fixed steps.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float ourFixedDeltaTime = 0.02f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        /// <summary>Simulated: the unscaled time of the player's frames (so runs are reproducible).</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        public static float fixedDeltaTime
        {
            get { return ourFixedDeltaTime; }
            set { ourFixedDeltaTime = Math.Max(0.0001f, value); }
        }

        /// <summary>The unscaled length of one player frame: fixedDeltaTime at the start, as the stand-in's frames are fixed steps.</summary>
        internal static float frameStep = 0.02f;

        /// <summary>Starts a new frame: frameCount and the clocks move on by one step.</summary>
        internal static void beginFrame()
        {
            frameCount++;
            deltaTime = Math.Min(frameStep, maximumDeltaTime);
            unscaledTime += frameStep;
            time += deltaTime;
        }

        /// <summary>True while one more FixedUpdate step fits before the current time; advances fixedTime.</summary>
        internal static bool nextFixedStep()
        {
            float step = ourFixedDeltaTime;
            if (fixedTime + step > time + 1e-5f) return false;
            fixedTime += step;
            return true;
        }

        internal static void enterFixed(bool value)
        {
            if (value)
            {
                savedDeltaTime = deltaTime;
                deltaTime = ourFixedDeltaTime;
            }
            else deltaTime = savedDeltaTime;
        }

        private static float savedDeltaTime;
    }
}
