// Stand-in for the Unity engine (not Unity's code): Time, advanced by Host.RunFrame (simulated, not the wall clock).
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static double m_Time;
        private static double m_UnscaledTime;
        private static float m_TimeScale = 1f;

        // Scaled by timeScale.
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)m_Time; } }
        internal static double unscaledTimeAsDouble { get { return m_UnscaledTime; } }

        internal static double timeAsDouble { get { return m_Time; } }

        public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        // The real-time interval of a fixed step: fixedDeltaTime / timeScale (fixedDeltaTime while paused).
        public static float fixedUnscaledDeltaTime
        {
            get { return m_TimeScale > 0f ? fixedDeltaTime / m_TimeScale : fixedDeltaTime; }
        }

        public static int frameCount { get; private set; }

        internal static void Advance(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * m_TimeScale;
            m_Time += deltaTime;
            m_UnscaledTime += unscaled;
            frameCount++;
        }

        internal static void Reset()
        {
            m_Time = 0;
            m_UnscaledTime = 0;
            m_TimeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
