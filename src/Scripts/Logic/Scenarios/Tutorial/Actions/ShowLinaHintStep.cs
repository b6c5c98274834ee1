/*
 * Shows a Lina hint either as an overlay text hint through the presenter or as a LinaHint window,
 * then finishes at once. On exit it hides whichever form was shown, unless DoNotHideOnExit is set.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Windows.Tutorial;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class ShowLinaHintStep : TutorialStep
    {
        public string MessageLocId;
        public bool RightAlignment;
        public bool DoNotHideOnExit;
        public bool Overlay;

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject]
        public WindowHideRequest WindowHideRequest { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();

            if (Overlay)
            {
                // The overlay path receives already localized text and the negated alignment flag.
                // The window path receives the raw loc id and RightAlignment unchanged.
                Presenter.ShowTextHintMessage(Loc.Get(MessageLocId), !RightAlignment);
            }
            else
            {
                WindowWithOptionsRequest.Dispatch(new LinaHint(), new LinaHintWindowOptions
                {
                    LocId = MessageLocId,
                    RightAlignment = RightAlignment
                });
            }
            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!DoNotHideOnExit)
            {
                // Overlay must not change between enter and exit, because it selects which of the
                // two hide paths runs.
                if (Overlay) Presenter.gui.tutorialMsg.HideTextHint();
                else WindowHideRequest.Dispatch();
            }
        }
    }
}
