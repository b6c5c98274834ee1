using System;
using System.Collections.Generic;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The wheel of fortune window. The wheel itself is a PlayMaker FSM: the spin button sends it
    /// "Spin"; the FSM asks for its prize arrays through OnWheelSetUp and, when the pointer stops on
    /// a sector, reports it through OnWheelStopped, which raises actionItemSelected and then
    /// OnSpinEnded_Callback. The mode picks which of the spin button, the timer, the watch-ad
    /// button and the no-ads notice shows.
    /// </summary>
    public class WheelOfFortuneView : UIBaseView
    {
        public enum Mode
        {
            Spin,
            Timer,
            WatchAd,
            NoAd
        }

        [SerializeField] protected WheelOfFortuneWheel wheelObject;
        [SerializeField] protected Text descriptionText;
        [SerializeField] protected Text remainingSpinsText;
        [SerializeField] protected Slider spinsSlider;
        [SerializeField] protected Text timerText;
        [SerializeField] protected Button spinButton;
        [SerializeField] protected Button watchAdButton;
        [SerializeField] protected GameObject timerPart;
        [SerializeField] protected GameObject noAdPart;

        /// <summary>The wheel's sectors, one prize each.</summary>
        public List<GameObject> items = new List<GameObject>();

        public Action SetUpArray_Callback;
        public Action OnSpinEnded_Callback;
        public Action<int> actionItemSelected;
        public Action actionWatchAd;
        public OnLiveUpdate_Delegate OnLiveUpdate_Callback;

        public override WindowType Type => new WheelOfFortneView();

        public WheelOfFortuneWheel wheel => wheelObject;

        public Mode mode
        {
            set
            {
                spinButton.gameObject.SetActive(value == Mode.Spin);
                timerPart.SetActive(value == Mode.Timer);
                watchAdButton.gameObject.SetActive(value == Mode.WatchAd);
                noAdPart.SetActive(value == Mode.NoAd);
            }
        }

        public string txtDescription
        {
            set { descriptionText.text = value; }
        }

        public string remainingSpins
        {
            set { remainingSpinsText.text = value; }
        }

        public float sliderValue
        {
            set { spinsSlider.value = value; }
        }

        public string txtTimer
        {
            set { timerText.text = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            spinButton.onClick.AddListener(Spin);
            watchAdButton.onClick.AddListener(() => actionWatchAd?.Invoke());
        }

        protected void Update()
        {
            OnLiveUpdate_Callback?.Invoke();
        }

        /// <summary>Starts the wheel; the spin button is off until the wheel stops.</summary>
        public void Spin()
        {
            spinButton.interactable = false;
            wheel.FSM.SendEvent("Spin");
        }

        /// <summary>Called by the wheel's FSM when it needs the prizes' icons and amounts.</summary>
        public void OnWheelSetUp()
        {
            SetUpArray_Callback?.Invoke();
        }

        /// <summary>Called by the wheel's FSM when the pointer stops on sector index.</summary>
        public void OnWheelStopped(int index)
        {
            spinButton.interactable = true;
            actionItemSelected?.Invoke(index);
            OnSpinEnded_Callback?.Invoke();
        }
    }

    /// <summary>The wheel of the window, driven by its PlayMaker FSM.</summary>
    public class WheelOfFortuneWheel : MonoBehaviour
    {
        public PlayMakerFSM FSM => GetComponent<PlayMakerFSM>();
    }
}
