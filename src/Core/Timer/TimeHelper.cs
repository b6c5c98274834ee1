/*
 * Provides a seconds-since-startup clock computed from wall-clock UTC time instead of Unity's own
 * timer. A single snapshot of Unity's realtimeSinceStartup and DateTime.UtcNow is taken when the
 * class is first initialized. Every later reading adds the UTC seconds elapsed since that snapshot
 * to the startup value.
 */
using System;

namespace GalraLio.MyGym.Core.Timer
{
    public static class TimeHelper
    {
        private class Context
        {
            public readonly float initialTimeAfterStartup;
            public readonly DateTime initialDateTime;
            
            public Context(float initialTimeAfterStartup, DateTime initialDateTime)
            {
                this.initialTimeAfterStartup = initialTimeAfterStartup;
                this.initialDateTime = initialDateTime;
            }
        }

        /// <summary>
        /// Captured once per run; every property reads from this same pair, so results stay
        /// consistent with each other.
        /// </summary>
        private static readonly Context context = new Context(UnityEngine.Time.realtimeSinceStartup, DateTime.UtcNow);

        public static float RealtimeSinceStartup
        {
            get
            {
                var currentDateTime = DateTime.UtcNow;
                var delta = (currentDateTime - context.initialDateTime).TotalSeconds;
                // If the system clock was set back before the snapshot, the delta is clamped to
                // zero; for example, an initial 12.5 with a delta of -30 returns 12.5.
                if (delta < 0)
                {
                    UnityEngine.Debug.LogWarningFormat("Time jumped backwards! Initial date: {0}, Current date: {1}, delta: {2}. Will use zero delta", 
                        context.initialDateTime, currentDateTime, delta);
                }

                var result = context.initialTimeAfterStartup + Math.Max(0f, (float) delta);
                return result;
            }
        }

        /// <summary>
        /// Pairs with InitialTimeAfterStartup to map a value on this clock back to a UTC date.
        /// </summary>
        public static DateTime RealtimeStartupDateTime => context.initialDateTime;

        public static float InitialTimeAfterStartup => context.initialTimeAfterStartup;
    }
}
