using System.Collections;
using UnityEngine;

namespace GalraLio.MyGym.View
{
    /// <summary>
    /// Delay activation of a set object by a certain amount.
    /// </summary>
    /// <remarks>
    /// Intended for cases where the object has dependencies on something that may not have been started yet.
    /// </remarks>
    [AddComponentMenu("Kingdom/View/Actions/Delayed Activator")]
    public class DelayedActivator : MonoBehaviour
    {
        /// <summary>
        /// Nothing happens if this is left unset.
        /// </summary>
        [SerializeField]
        protected GameObject objectToActivate;
        [SerializeField]
        protected float activationDelay = 1f;

        private void Start()
        {
            if (objectToActivate != null)
            {
                if (activationDelay > 0)
                {
                    StartCoroutine(ActivateJob());
                }
                else
                {
                    objectToActivate.SetActive(true);
                }
            }
        }

        private IEnumerator ActivateJob()
        {
            if (activationDelay > 0)
            {
                // Scaled time, so a zero time scale delays activation indefinitely.
                yield return new WaitForSeconds(activationDelay);
            }
            // Checked again because the object may be destroyed during the wait.
            if (objectToActivate != null)
            {
                objectToActivate.SetActive(true);
            }
        }
    }
}
