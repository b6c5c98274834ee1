/*
 * Strange view that turns Unity application messages into game events. Pause changes go out as
 * ApplicationPausedSignal, and quitting is reported to analytics.
 */
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange
{
    public class UnityEventsListener : strange.extensions.mediation.impl.View
    {
        [Inject]
        public ApplicationPausedSignal ApplicationPausedSignal { get; set; }

        [Inject]
        public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }
        
        [JetBrains.Annotations.UsedImplicitly]
        void OnApplicationPause(bool pause)
        {
            // The null check skips the dispatch if Unity sends a pause before injection has set
            // the signal.
            ApplicationPausedSignal?.Dispatch(pause);
        }

        [JetBrains.Annotations.UsedImplicitly]
        void OnApplicationQuit()
        {
            // Analytics is looked up at quit time, and a null result skips the event. The event
            // records unscaled seconds since startup.
            IAnalytics analytics = Binder.GetInstance<IAnalytics>();
            analytics?.GameEvent("Application Quit", "Time", Time.realtimeSinceStartup);
        }
    }
}
