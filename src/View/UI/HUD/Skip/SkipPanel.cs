using System;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Skip
{
    /// <summary>
    /// Bottom panel offering to skip a running process: its title, the time left and the skip
    /// price. It hides itself when the process ends or its hide condition becomes true. While
    /// button handling is ignored (a tutorial drives the HUD) the skip button does nothing.
    /// </summary>
    public class SkipPanel : SlidingPanel
    {
        [SerializeField] protected Text titleText;
        [SerializeField] protected Text timeText;
        [SerializeField] protected Text priceText;
        [SerializeField] protected Button skipButton;

        private ISkippable skippable;
        private Func<bool> hideCondition;
        private ISkipSettings skipSettings;
        private bool hideOnSkip;
        private bool ignoreButtons;

        protected void Awake()
        {
            skipButton.onClick.AddListener(OnSkipClick);
        }

        /// <summary>
        /// Shows the panel for skippable. hideOnSkip closes it once skipped; skipSettings, when
        /// given, replaces the skip rules of the process.
        /// </summary>
        public void Display(ISkippable skippable, bool hideOnSkip, Func<bool> hideCondition, ISkipSettings skipSettings, string title)
        {
            this.skippable = skippable;
            this.hideOnSkip = hideOnSkip;
            this.hideCondition = hideCondition;
            this.skipSettings = skipSettings;
            titleText.text = title;
            Refresh();
            Show();
        }

        public void SetIgnoreButtonHandlingMode(bool ignore)
        {
            ignoreButtons = ignore;
        }

        protected void Update()
        {
            if (!IsShown || skippable == null)
                return;

            if (skippable.TimeLeft <= 0f || (hideCondition != null && hideCondition()))
            {
                Hide();
                return;
            }

            Refresh();
        }

        private void Refresh()
        {
            timeText.text = PrintHelper.GetTimeString(Mathf.Max(0f, skippable.TimeLeft));
            priceText.text = (skippable.SkipCost?.value ?? 0).ToString();
        }

        private async void OnSkipClick()
        {
            if (ignoreButtons || skippable == null)
                return;

            await skippable.TrySkipAsync(skipSettings);
            if (hideOnSkip)
                Hide();
        }
    }
}
