using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using strange.extensions.injector.api;

namespace GalraLio.MyGym.Logic.Common.Triggers
{
    /// <summary>
    /// A condition that is met at some point (a special offer's start conditions and its time
    /// limit). The owner prepares it, listens to Triggered and calls Check once, so a condition
    /// already met is reported at once; later the trigger raises Triggered itself when it is met.
    /// Its progress is saved with its owner.
    /// </summary>
    public abstract class Trigger : IDisposable
    {
        public event Action Triggered;

        [JsonIgnore]
        public abstract bool HasTriggered { get; }

        /// <summary>
        /// Injects the trigger; a trigger that watches something starts watching here.
        /// </summary>
        public virtual void Prepare(IInjectionBinder binder)
        {
            binder.injector.Inject(this, false);
        }

        /// <summary>
        /// Raises Triggered if the condition is met.
        /// </summary>
        public void Check()
        {
            if (HasTriggered)
                Triggered?.Invoke();
        }

        /// <summary>
        /// Forgets the progress and stops watching.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Takes over the progress of the matching trigger among the given ones (the same
        /// condition read again from a newer definition).
        /// </summary>
        public abstract void ImportProgressFrom(List<Trigger> triggers);

        /// <summary>
        /// Stops watching; the progress is kept.
        /// </summary>
        public abstract void Dispose();
    }
}
