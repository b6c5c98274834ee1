/*
 * Opens the wheel of fortune window when the wheel's scene object or its overhead UI is clicked.
 * It randomizes the items just before showing the window. Clicks are refused while the wheel is
 * unavailable, during other tutorials, or while its timer has time left.
 */
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.WheelOfFortune;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.Presentation.Openers
{
    public class WheelOfFortuneOpener : FeatureOpener
    {
        [Inject] public LogicWheelOfFortune WheelOfFortune { get; set; }
        [Inject] public LogicTutorial LogicTutorial { get; set; }

        protected override void PrepareClickHandler()
        {
            base.PrepareClickHandler();

            var wheelOfFortuneView = GetComponent<WheelOfFortuneView3d>();
            wheelOfFortuneView.overheadUiAction = () => OnClick(null);
        }

        protected override void OnClick(BaseEventData arg)
        {
            // Checked before the tutorial check, so the unlock message appears even during other
            // tutorials. The message ends with the unlock level.
            if (!WheelOfFortune.IsAvailable)
            {
                var root = FindObjectOfType<GUIRoot>();
                root.confirmWnd.OnCustom(Loc.Get("WOFWilUnlockAtHeader"), Loc.Get("WOFWilUnlockAtMsg") + $" {WheelOfFortune.LevelOfUnlock}",
                    null, false, null);
                return;
            }

            if (LogicTutorial.IsAnyTutorialRunning
                && !LogicTutorial.IsTutorialRunning<WheelOfFortuneTutorialSequence>())
            {
                return;
            }

            // A timer with seconds left blocks the click; a null timer does not.
            if (WheelOfFortune.Timer != null && WheelOfFortune.Timer.SecondsToFinish > 0)
            {
                return;
            }

            // Items are randomized before the window is shown.
            WheelOfFortune.RandomizeItems();
            FindObjectOfType<PresentationWheelOfFortune>().ShowView();

        }
    }
}
