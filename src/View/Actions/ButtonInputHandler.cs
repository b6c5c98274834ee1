/*
 * Fires configured UnityEvents when any of a set of virtual input buttons is held, pressed or
 * released, polling Input every frame. Start drops empty names and turns the component off when
 * none remain or no event is assigned. Each event fires at most once per frame, however many
 * buttons match. When the first released button found is named "Cancel", the injected
 * CancelButtonPressed signal is dispatched as well.
 */
using GalraLio.InspectorHelpers;
using System;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.View.Actions {
    /// <summary>
    /// Dispatch input events for buttons as soon as they are received in the game loop.
    /// </summary>
    [AddComponentMenu("Kingdom/View/Actions/Button Input Handler")]
    public class ButtonInputHandler : strange.extensions.mediation.impl.View
    {
        [Tooltip("Virtual button names to handle. See Input module for details.")]
        [ReorderableList]
        public string[] buttonNames;

        public UnityEvent onButtonHeld;

        public UnityEvent onButtonDown;

        public UnityEvent onButtonUp;

        /// <summary>
        /// Filled by StrangeIoC injection; Update dispatches it without a null check, so it must be
        /// bound before a Cancel release.
        /// </summary>
        [Inject]
        public CancelButtonPressed CancelButtonPressed { get; set; }

        protected override void Start()
        {
            base.Start();
            // Null or empty names are dropped first; shuts off when no name is usable or no event exists.
            if (buttonNames != null) buttonNames = Array.FindAll(buttonNames, i => !string.IsNullOrEmpty(i));
            if (!IsButtonListValid() || (onButtonHeld == null && onButtonDown == null && onButtonUp == null) )
            {
                enabled = false;
            }
        }

        private void Update()
        {
            if (buttonNames != null && buttonNames.Length > 0)
            {
                if (onButtonHeld != null)
                {
                    // The loop stops at the first held button, so two held buttons still invoke
                    // onButtonHeld once.
                    foreach (var buttonName in buttonNames)
                    {
                        if (Input.GetButton(buttonName))
                        {
                            onButtonHeld.Invoke();
                            break;
                        }
                    }
                }
                if (onButtonDown != null)
                {
                    foreach (var buttonName in buttonNames)
                    {
                        if (Input.GetButtonDown(buttonName))
                        {
                            onButtonDown.Invoke();
                            break;
                        }
                    }
                }
                // The Cancel signal is sent only from inside this branch, so a null onButtonUp
                // also means no Cancel dispatch.
                if (onButtonUp != null)
                {
                    foreach (var buttonName in buttonNames)
                    {
                        if (Input.GetButtonUp(buttonName))
                        {
                            onButtonUp.Invoke();
                            // Only the first released name is checked. Example: names {Submit,
                            // Cancel} both released in one frame invoke onButtonUp once and
                            // dispatch nothing, since Submit matches first and the loop breaks.
                            if (buttonName == "Cancel")
                            {
                                CancelButtonPressed.Dispatch();
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after Start's filtering, so any remaining entry passes the Exists check.
        /// </summary>
        private bool IsButtonListValid()
        {
            // At least one entry must be non-empty.
            return buttonNames != null && buttonNames.Length > 0 && Array.Exists(buttonNames, i => i != null && i != string.Empty);
        }
    }
}
