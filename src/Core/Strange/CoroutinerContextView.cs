/*
 * Serves as the Strange context root object and as a per-frame scheduler. Callers register Actions
 * that Unity's Update and LateUpdate run every frame, in the order they were added. StopAction
 * removes them, and DelayedInvoke queues a one-off call. The ICoroutineProvider members pass
 * coroutine work to this MonoBehaviour, so all of it ends when Unity stops this object's
 * coroutines, such as on deactivation or destruction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange
{
    public class CoroutinerContextView : ContextView, ICoroutineProvider
    {
        [UsedImplicitly]
        public void Update()
        {
            foreach (Action action in updateActions)
            {
                action();
            }
        }

        [UsedImplicitly]
        public void LateUpdate()
        {
            foreach (Action action in lateUpdateActions)
            {
                action();
            }
        }

        /// <summary>
        /// Both lists accept duplicates. A delegate added twice runs twice per frame and needs two
        /// StopAction calls before it is gone.
        /// </summary>
        private readonly List<Action> updateActions = new List<Action>();
        private readonly List<Action> lateUpdateActions = new List<Action>();
        
        public void PerformOnUpdate(Action routine)
        {
            updateActions.Add(routine);
        }

        public void PerformOnLateUpdate(Action routine)
        {
            lateUpdateActions.Add(routine); 
        }

        /// <summary>
        /// Removes the first delegate equal to action from each list, so one call clears it from
        /// whichever list held it. A separately written lambda is not equal to the registered one
        /// and removes nothing.
        /// </summary>
        public void StopAction(Action action)
        {
            updateActions.Remove(action);
            lateUpdateActions.Remove(action);
        }

        public void DelayedInvoke(Action action, float delay = 0f)
        {
            StartCoroutine(DelayedInvokeCoroutine(action, delay));
        }
        
        IEnumerator DelayedInvokeCoroutine(Action action, float delay)
        {
            // WaitForSeconds follows scaled game time. A delay of zero or less still waits one
            // frame, so the action never runs inside the DelayedInvoke call itself.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }

            action?.Invoke();
        }

        Coroutine ICoroutineProvider.StartCoroutine(IEnumerator routine)
        {
            // The cast binds the call to Unity's MonoBehaviour.StartCoroutine, so the routine runs
            // on this object.
            return (this as MonoBehaviour).StartCoroutine(routine);
        }

        void ICoroutineProvider.StopCoroutine(Coroutine routine)
        {
            (this as MonoBehaviour).StopCoroutine(routine);
        }
        
        void ICoroutineProvider.StopCoroutine(IEnumerator routine)
        {
            (this as MonoBehaviour).StopCoroutine(routine);
        }
    }
}
