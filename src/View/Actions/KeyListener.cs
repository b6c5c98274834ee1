using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;

namespace GalraLio.MyGym.View.Actions
{
    /// <summary>
    /// Just a quick solution for being able to receive signals on certain input conditions.
    /// Extend this if you need to add more input signals, or save signals in private variables for other conditions.
    /// </summary>
    public class KeyListener : strange.extensions.mediation.impl.View
    {
        [Inject]
        public CancelButtonPressed CancelButtonPressed { get; set; }

        /// <summary>
        /// Un sigh; to make sure we can always go back to the last/root menu, check for the back key binding where appropriate.
        /// Granted, if this gets out of hand maybe we should have a dedicated signal for this sort of thing.
        /// </summary>
        [UsedImplicitly]
        public void Update()
        {
            // Dispatches on the frame of pressing down, while ButtonInputHandler dispatches on
            // release.
            if (Input.GetButtonDown("Cancel") )
            {
                CancelButtonPressed.Dispatch();
            }
        }
    }
}
