/*
 * Implements a countdown timer measured on TimeHelper's clock and serialized as its total length
 * plus the seconds remaining. Only TimeEnd, an absolute point on that clock, is stored, and every
 * other value is derived from it on each read. Restoring secondsToFinish recomputes TimeEnd from
 * the current clock, so remaining time carries over a save and reload.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Core.Timer
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TimerFloat : IComparable<TimerFloat>
    {
        public TimerFloat(float secondsTotal)
        {
            SecondsTotal = secondsTotal;
            // For example, a 60 s timer created when the clock reads 100 ends at 160.
            TimeEnd = secondsTotal + TimeHelper.RealtimeSinceStartup;
        }

        #region json

        [JsonProperty("secondsTotal")]
        public float SecondsTotal { get; private set; }

        [JsonProperty("secondsToFinish")]
        public float SecondsToFinish
        {
            get
            {
                var timeLeft = TimeEnd - TimeHelper.RealtimeSinceStartup;
                // Clamped at zero once TimeEnd has passed.
                return timeLeft > 0 ? timeLeft : 0;
            }
            set
            {
                // A negative value finishes the timer at once and logs an error.
                if (value >= 0)
                {
                    TimeEnd = value + TimeHelper.RealtimeSinceStartup;
                }
                else
                {
                    TimeEnd = TimeHelper.RealtimeSinceStartup;
                    UnityEngine.Debug.LogError("Wrong value!");
                }
            }
        }

        #endregion

        #region computed properties

        [JsonIgnore]
        public float TimeEnd { get; private set; }

        [JsonIgnore]
        public float SecondsPassed
        {
            get
            {
                Normalize();
                // Normalize first keeps the remaining time within the total, so this stays between
                // 0 and SecondsTotal.
                var result = SecondsTotal - SecondsToFinish;
                return result;
            }
        }

        [JsonIgnore]
        public float Ratio
        {
            get
            {
                // Guards the division; for example, a total of 60 with 15 left gives 45 / 60 =
                // 0.75.
                if (SecondsTotal <= 0f)
                {
                    Debug.Log("TimerFloat: secondsTotal = 0");
                    return 0f;
                }
                Normalize();
                return SecondsPassed/SecondsTotal;
            }
        }

        [JsonIgnore]
        public TimeSpan TimeSpan
        {
            get
            {
                Normalize();
                return TimeSpan.FromSeconds(SecondsToFinish);
            }
        }

        [JsonIgnore]
        public DateTime EndDateTime
        {
            get
            {
                Normalize();
                // Offsets the startup date by TimeEnd's distance from the startup value; for
                // example, TimeEnd 160 with initial 10 gives the startup date plus 150 s.
                return TimeHelper.RealtimeStartupDateTime + TimeSpan.FromSeconds(TimeEnd - TimeHelper.InitialTimeAfterStartup);
            }
        }

        #endregion

        public void FastForward(float seconds)
        {
            // Moving TimeEnd earlier shortens the remaining time; a negative argument lengthens
            // it, which Normalize caps at SecondsTotal.
            TimeEnd -= seconds;
            Normalize();
        }

        public void Complete()
        {
            // Skipping a full length finishes any timer whose remaining time was within its total.
            FastForward(SecondsTotal);
        }

        /// <summary>
        /// Orders timers by remaining time, soonest first; other must not be null.
        /// </summary>
        public int CompareTo(TimerFloat other)
        {
            return SecondsToFinish.CompareTo(other.SecondsToFinish);
        }

        private void Normalize()
        {
            var total = SecondsTotal;
            // A negative passed value means more than the total remains, so the timer is reset to
            // its full length; the other branch sets the remaining time to zero.
            var passed = total - SecondsToFinish;
            if (passed < 0)
            {
                SecondsToFinish = total;
            }
            else if (passed > total)
            {
                SecondsToFinish = 0;
            }
        }
    }
}
