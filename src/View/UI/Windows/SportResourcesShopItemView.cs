/*
 * Drives a shop item's animator from bound values. Each setter starts a coroutine that waits until
 * the Animator reports it is initialized. The coroutine then sets the "forceShow" bool or fires
 * the "animateShowing" trigger. Both setters do nothing while the object is inactive in the
 * hierarchy, where coroutines cannot be started.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class SportResourcesShopItemView : MonoBehaviour
    {
        [SerializeField] protected Animator animator;
        private IEnumerator forceShowCoroutine;

        [UsedImplicitly]
        public bool ForceShowSkip
        {
            set
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                // Cancels any pending wait, so only the most recent value reaches the animator.
                if (forceShowCoroutine != null)
                {
                    StopCoroutine(forceShowCoroutine);
                }

                // Stored before the coroutine starts. If the animator is already initialized, the
                // coroutine runs the action at once and clears this field; assigning the field
                // afterwards would undo that clearing.
                forceShowCoroutine = WaitForAnimInited(animator, () =>
                {
                    animator.SetBool("forceShow", value);
                    forceShowCoroutine = null;
                });

                StartCoroutine(forceShowCoroutine);
            }
        }

        [UsedImplicitly]
        public bool ShowSkip
        {
            set
            {
                // Only true starts the animation and false is ignored. Each true starts its own
                // wait and trigger, because nothing cancels an earlier one.
                if (!value)
                {
                    return;
                }

                if(!gameObject.activeInHierarchy)
                {
                    return;
                }
                
                StartCoroutine(WaitForAnimInited(animator, () =>
                {
                    animator.SetTrigger("animateShowing");
                }));
            }
        }

        private IEnumerator WaitForAnimInited(Animator anim, Action action)
        {
            // Checks once per frame until the animator is ready.
            while (!anim.isInitialized)
            {
                yield return null;
            }
            action();
        }
    }
}
