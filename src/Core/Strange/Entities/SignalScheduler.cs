/*
 * Fires signals at wall-clock times. Schedule and SchedulePeriodicly add entries to a shared list,
 * and a coroutine started in Init polls that list every half second. Each due signal is dispatched
 * through the instance the injection binder returns for its type. One-shot entries are dropped
 * when fired, while periodic ones move forward by their period. Init runs after injection, so
 * Binder and Coroutiner are already set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Entities
{
    public class SignalScheduler
    {
        private List<ScheduledSignal> schedule = new List<ScheduledSignal>();

        /// <summary>
        /// Signal holds a Signal subclass type that the binder resolves at fire time; period is
        /// read only when isPeriodical is true.
        /// </summary>
        private class ScheduledSignal
        {
            public DateTime Time;
            public Type Signal;
            public bool isPeriodical;
            public TimeSpan period;
        }

        [Inject]
        public IInjectionBinder Binder { get; set; }

        [Inject ("Global")]
        public virtual ICoroutineProvider Coroutiner { get; set; }

        [PostConstruct]
        public void Init()
        {
            Coroutiner.StartCoroutine(SchedulerRoutine());
        }

        public void Schedule<T>(DateTime time, bool unique = true) where T : Signal
        {
            // When unique is true, every existing entry for T, one-shot or periodic, is dropped
            // before adding. Times are compared by ticks with DateTime.UtcNow, so time is expected
            // in UTC.
            if(unique)
                schedule = schedule.Where(task => task.Signal != typeof(T)).ToList();
            schedule.Add(new ScheduledSignal{ Signal = typeof(T), Time = time});
        }
        
        public void SchedulePeriodicly<T>(TimeSpan period, bool unique = true) where T : Signal
        {
            // The first run comes one period from now, not immediately.
            if(unique)
                schedule = schedule.Where(task => task.Signal != typeof(T)).ToList();
            schedule.Add(new ScheduledSignal
            {
                Signal = typeof(T),
                Time = DateTime.UtcNow + period,
                isPeriodical = true,
                period = period
            });
        }

        private IEnumerator SchedulerRoutine()
        {
            while (true)
            {
                DateTime now = DateTime.UtcNow;
                // Walking backwards lets a fired one-shot entry be removed without shifting the
                // entries still to visit.
                for (int index = schedule.Count - 1; index >= 0; index--)
                {
                    ScheduledSignal scheduledSignal = schedule[index];
                    if (scheduledSignal.Time <= now)
                    {
                        if (scheduledSignal.isPeriodical)
                        {
                            // The next run counts from the poll time, so lateness adds up: with a
                            // 10 s period, a poll at 10.4 s sets the next run to 20.4 s.
                            scheduledSignal.Time = now + scheduledSignal.period;
                        }
                        else
                        {
                            schedule.Remove(scheduledSignal); 
                        }
                        ((Signal) Binder.GetInstance(scheduledSignal.Signal)).Dispatch();
                    }
                }

                // Polling every 0.5 s means a signal can fire up to about half a second after its
                // set time.
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
