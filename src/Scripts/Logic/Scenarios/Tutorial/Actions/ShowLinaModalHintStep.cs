/*
 * Requests a LinaModalHint window with header and message localization ids and an optional OK
 * button, then finishes immediately. OnExit only calls the base, so leaving the step does not
 * dispatch the injected hide request and the window is not hidden by this step.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.Windows.Tutorial;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    /// <summary>
    /// Displays Lina giving advice or guiding
    /// </summary>
    public class ShowLinaModalHintStep : TutorialStep
    {
        public string MessageLocId;
        public string HeaderLocId;
        public bool ShowOkButton;

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject]
        public WindowHideRequest WindowHideRequest { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();
            WindowWithOptionsRequest.Dispatch(new LinaModalHint(), new LinaModalHintWindowOptions()
            {
                HeaderLocId = HeaderLocId,
                MessageLocId = MessageLocId,
                ShowOkButton = ShowOkButton
            });
            Finish();
        }

        public override void OnExit() { base.OnExit(); }
    }
}
