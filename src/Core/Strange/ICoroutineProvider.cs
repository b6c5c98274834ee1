using System;
using System.Collections;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange
{
    /// <summary>
    /// Runs coroutines and per-frame actions on a living context view (CoroutinerContextView): the
    /// app root under the name "Global", the game mode root without a name, so that the coroutines
    /// of the game mode stop with it.
    /// </summary>
    public interface ICoroutineProvider
    {
        Coroutine StartCoroutine(IEnumerator routine);

        void StopCoroutine(Coroutine routine);

        void StopCoroutine(IEnumerator routine);

        /// <summary>
        /// Runs the action every frame.
        /// </summary>
        void PerformOnUpdate(Action routine);

        /// <summary>
        /// Runs the action after the delay in seconds; a delay of zero waits one frame.
        /// </summary>
        void DelayedInvoke(Action action, float delay = 0f);
    }
}
