/*
 * Opens the HQ window with the Options set on this component through WindowWithOptionsRequest.
 * Clicks are ignored while any tutorial runs, unless the trainers tutorial sequence is running.
 */
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;

namespace GalraLio.MyGym.Presentation.Openers
{
    public class HqOpener : FeatureOpener
    {
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [UsedImplicitly] public HqWindowOptions Options { get; set; }

        protected override void OnClick(BaseEventData arg)
        {
            // Allowed when no tutorial runs at all, or when the trainers tutorial sequence is
            // running.
            if (!LogicTutorial.IsAnyTutorialRunning ||
                LogicTutorial.IsTutorialRunning<TrainersTutorialSequence>())
            {
                WindowWithOptionsRequest.Dispatch(new HQ(), Options);
            }
        }
    }
}
