/*
 * Invokes UnityEvents when any of a list of KeyCodes is held, pressed or released, polling Input
 * each frame in that order. Start disables the component when the list has no entry other than
 * KeyCode.None or when no event is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.View.Actions {
    /// <summary>
    /// Dispatch input events for keycodes as soon as they are received in the game loop.
    /// Inspired by code at http://wiki.unity3d.com/index.php?title=Call_Functions_on_Keypress_(C%23)
    /// </summary>
    [AddComponentMenu("Kingdom/View/Actions/Key Input Handler")]
    public class KeyInputHandler : MonoBehaviour
    {
        /// <summary>
        /// At least one entry other than KeyCode.None is needed to stay enabled; the array is not
        /// filtered, so None entries remain in it.
        /// </summary>
        public KeyCode[] keyCodes;

        public UnityEvent onKeyHeld;

        public UnityEvent onKeyDown;

        public UnityEvent onKeyUp;

        private void Start()
        {
            if (!IsKeyListValid() || (onKeyHeld == null && onKeyDown == null && onKeyUp == null) )
            {
                enabled = false;
            }
        }

        private void Update()
        {
            if (keyCodes != null && keyCodes.Length > 0)
            {
                if (onKeyHeld != null)
                {
                    foreach (var keyCode in keyCodes)
                    {
                        if (Input.GetKey(keyCode))
                        {
                            onKeyHeld.Invoke();
                            break;
                        }
                    }
                }
                if (onKeyDown != null)
                {
                    // Breaks on the first match, so each event fires at most once per frame.
                    // Example: keys {A, B} both pressed in one frame invoke onKeyDown once.
                    foreach (var keyCode in keyCodes)
                    {
                        if (Input.GetKeyDown(keyCode))
                        {
                            onKeyDown.Invoke();
                            break;
                        }
                    }
                }
                if (onKeyUp != null)
                {
                    foreach (var keyCode in keyCodes)
                    {
                        if (Input.GetKeyUp(keyCode))
                        {
                            onKeyUp.Invoke();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checked only in Start, so changing keyCodes later does not disable the component; Update
        /// guards only against a null or empty array.
        /// </summary>
        private bool IsKeyListValid()
        {
            return keyCodes != null && keyCodes.Length > 0 && Array.Exists(keyCodes, i => i != KeyCode.None);
        }
    }
}
