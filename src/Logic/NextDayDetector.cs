/*
 * Tracks the local calendar date and dispatches NewDayStarted with the number of whole days
 * elapsed when the date moves forward. Init stores today's date and registers Update with the
 * coroutine provider to run on every update. Update compares the stored date with today and
 * advances the stored date only on a positive gap. OnPostLoad reports days passed between a save
 * and now without touching the stored date. TimeToNextDay gives the time left until local
 * midnight.
 */
using System;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic
{
    public class NextDayDetector
    {
        [Inject] public NewDayStarted NewDayStarted { get; set; }
        [Inject] public ICoroutineProvider CoroutineProvider { get; set; }
        [Inject] public IDateTime DateTime { get; set; }

        /// <summary>
        /// Date of the last reported day change; it is set in Init and only ever moves forward in
        /// Update.
        /// </summary>
        private DateTime _yesterday;
        private DateTime Today => DateTime.Now.Date;

        [PostConstruct]
        public void Init()
        {
            _yesterday = Today;
            CoroutineProvider.PerformOnUpdate(Update);
        }

        public void Update()
        {
            var currentDay = Today;
            if (_yesterday != currentDay)
            {
                // Both dates are midnights, so the difference is whole days: stored 3 March and
                // today 5 March give 2. A clock set back gives a negative count, which is logged
                // and leaves the stored date unchanged.
                var days = (int)(currentDay - _yesterday).TotalDays;
                if (days > 0)
                {
                    _yesterday = currentDay;
                    NewDayStarted.Dispatch(days);
                }
                else
                {
                    UnityEngine.Debug.LogWarningFormat(
                        "NextDayDetector: zero or negative days passed: {0}. This is wrong, ignored!", 
                        days
                    );
                }
            }
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave)
        {
            var savedTime = DateTime.Now - timePassedSinceSave;
            // Both sides are reduced to dates, so a save at 23:50 loaded at 00:10 the next day
            // counts as 1 day although only 20 minutes passed.
            var days = (int)(Today.Date - savedTime.Date).TotalDays;
            UnityEngine.Debug.LogFormat("NextDayDetector: days passed {0}.", days);
            if (days > 0)
                NewDayStarted.Dispatch(days);
        }

        public TimeSpan TimeToNextDay()
        {
            // Example: at 18:30 local time this returns 5 hours 30 minutes; at exactly midnight it
            // returns a full day.
            return new TimeSpan(days: 1, hours: 0, minutes: 0, seconds: 0) - DateTime.Now.TimeOfDay;
        }
    }
}
