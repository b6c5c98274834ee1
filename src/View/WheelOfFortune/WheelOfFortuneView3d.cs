/*
 * Drives the wheel's world view. Awake creates the overhead icon and pins it at iconAnchor's
 * position. The owner then sets the icon's click action, its visibility and the Animator's
 * Blinking flag. SetTimer shows a cooldown countdown that Update refreshes each frame and hides by
 * itself once the timer reaches zero. timerIsOn tells the owner whether a countdown is still
 * running.
 */
using System;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.WheelOfFortune
{
    /// <summary>
    /// The wheel of fortune standing in the city: an overhead icon that opens it, blinking lights
    /// while a spin is available, and a timer while it is on cooldown.
    /// </summary>
    public class WheelOfFortuneView3d : MonoBehaviour
    {
        [SerializeField] protected GenericOverheadIcon.Holder icon;
        [SerializeField] protected Transform iconAnchor;
        [SerializeField] protected Animator animator;
        [SerializeField] protected GameObject timerObject;
        [SerializeField] protected Text timerText;

        private TimerFloat timer;

        public Action overheadUiAction
        {
            set { icon.instance.onClick = value; }
        }

        public bool iconsIsOn
        {
            set { icon.icon.gameObject.SetActive(value); }
        }

        public bool setBlinking
        {
            set { animator.SetBool("Blinking", value); }
        }

        public bool timerIsOn => timer != null;

        protected void Awake()
        {
            icon.Instantiate(this, true);
            // The position is a Vector3 copied at this moment, so moving iconAnchor later does not
            // move the icon.
            icon.icon.worldPositionProvider = new FixedWorldPositionProvider(iconAnchor.position, true);
        }

        public void SetTimer(TimerFloat cooldown)
        {
            timer = cooldown;
            timerObject.SetActive(true);
        }

        public void HideTimer()
        {
            timer = null;
            timerObject.SetActive(false);
        }

        protected void Update()
        {
            if (timer == null)
                return;

            if (timer.SecondsToFinish <= 0f)
            {
                // Hidden before anything is printed, so the text keeps the last value shown, and
                // from now on timerIsOn is false.
                HideTimer();
                return;
            }

            timerText.text = PrintHelper.GetTimeString(timer.SecondsToFinish);
        }
    }
}
