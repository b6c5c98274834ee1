using System;
using System.Collections;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.Common.Triggers;
using UnityEngine;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
    /// <summary>
    /// A time limit: the clock starts when the trigger is first prepared (the offer is activated)
    /// and the trigger is met once "duration" has passed. The end time is saved with the offer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TimeTrigger : Trigger<TimeTrigger>
    {
        [Inject]
        public IDateTime Clock { get; set; }

        [Inject]
        public ICoroutineProvider Coroutiner { get; set; }

        [JsonProperty("duration")]
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// UTC end of the limit; MinValue while the clock has not started.
        /// </summary>
        [JsonProperty("expiration")]
        private System.DateTime expirationUtc = System.DateTime.MinValue;

        private IEnumerator watch;

        /// <summary>
        /// The end of the limit in local time, as the offer windows show it.
        /// </summary>
        public System.DateTime ExpirationTime =>
            expirationUtc == System.DateTime.MinValue ? System.DateTime.MinValue : expirationUtc.ToLocalTime();

        public override bool HasTriggered =>
            expirationUtc != System.DateTime.MinValue && Clock != null && Clock.UtcNow >= expirationUtc;

        public override void Prepare(IInjectionBinder binder)
        {
            base.Prepare(binder);

            if (expirationUtc == System.DateTime.MinValue)
                expirationUtc = Clock.UtcNow + Duration;

            StopWatching();
            watch = WaitForExpiration();
            Coroutiner.StartCoroutine(watch);
        }

        public override void Reset()
        {
            StopWatching();
            expirationUtc = System.DateTime.MinValue;
        }

        public override void Dispose()
        {
            StopWatching();
        }

        protected override void ImportProgressFrom(TimeTrigger trigger)
        {
            expirationUtc = trigger.expirationUtc;
        }

        private IEnumerator WaitForExpiration()
        {
            while (Clock.UtcNow < expirationUtc)
                yield return new WaitForSeconds((float) (expirationUtc - Clock.UtcNow).TotalSeconds);

            watch = null;
            Check();
        }

        private void StopWatching()
        {
            if (watch == null)
                return;

            Coroutiner.StopCoroutine(watch);
            watch = null;
        }
    }
}
