/*
 * Counts down an ITimedProcess on screen. SetData stores the process and an optional completion
 * action, and Update then refreshes the text and fill bar every frame for as long as a process is
 * set. The optional button forwards taps to whatever onClick holds at the moment of the tap.
 */
using System;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD
{
    /// <summary>
    /// Shows the time left of a timed process and how far it has run; calls the completion action
    /// once when the time is up. A tap calls onClick.
    /// </summary>
    public class TimerIcon : MonoBehaviour
    {
        [SerializeField] protected Text timerText;
        [SerializeField] protected Image progress;
        [SerializeField] protected Button button;

        public Action onClick;

        private ITimedProcess process;
        private Action onComplete;

        protected void Awake()
        {
            if (button != null)
                button.onClick.AddListener(() => onClick?.Invoke());
        }

        public void SetData(ITimedProcess timedProcess, Action onTimerComplete = null)
        {
            process = timedProcess;
            onComplete = onTimerComplete;
            Refresh();
        }

        protected void Update()
        {
            if (process != null)
                Refresh();
        }

        private void Refresh()
        {
            float left = Mathf.Max(0f, process.TimeLeft);
            timerText.text = PrintHelper.GetTimeString(left);

            // This is skipped when TotalTime is zero, which would divide by zero. For example,
            // TotalTime 60 with 15 seconds left gives a fill of 0.75.
            if (progress != null && process.TotalTime > 0f)
                progress.fillAmount = 1f - left / process.TotalTime;

            if (left <= 0f && onComplete != null)
            {
                // The action is cleared before it runs. Refresh keeps running after the time is
                // up, so this makes the action fire at most once per SetData.
                var complete = onComplete;
                onComplete = null;
                complete();
            }
        }

        [Serializable]
        public class Holder : OverheadIconInstanceHolder<TimerIcon>
        {
        }
    }
}
