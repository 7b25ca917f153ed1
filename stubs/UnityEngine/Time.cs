// Stand-in for the Unity engine (UnityEngine.Time): game time the host advances frame by frame, scaled by timeScale.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Real, s_FixedTime, s_LevelLoad;
        static float s_Delta, s_Smooth, s_TimeScale = 1f;
        static bool s_InFixed;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float smoothDeltaTime { get { return s_Smooth; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoad); } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            // Real time here is the sum of the steps the host feeds in, not the wall clock Unity
            // reads. deltaTime is not capped by a maximumDeltaTime as it is in Unity.
            s_Real += dt;
            s_Delta = dt * s_TimeScale;
            s_Smooth = frameCount == 1 ? s_Delta : s_Smooth + (s_Delta - s_Smooth) * 0.2f;
            s_Time += s_Delta;
        }

        // As many fixed steps as scaled time has gone by (none while timeScale is 0).
        internal static void RunFixed(Action fixedUpdate)
        {
            while (s_FixedTime + fixedDeltaTime <= s_Time + 1e-6)
            {
                s_FixedTime += fixedDeltaTime;
                s_InFixed = true;
                try { fixedUpdate(); }
                finally { s_InFixed = false; }
            }
        }

        internal static bool Reached(double at) { return s_Time + 1e-5 >= at; }

        internal static void LevelLoaded() { s_LevelLoad = s_Time; }

        internal static void Clear()
        {
            s_Time = s_Real = s_FixedTime = s_LevelLoad = 0;
            s_Delta = s_Smooth = 0f; s_TimeScale = 1f; s_InFixed = false;
            fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }
}
