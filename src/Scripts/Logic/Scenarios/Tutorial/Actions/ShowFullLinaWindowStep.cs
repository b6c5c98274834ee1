/*
 * Requests the Welcome window with options built from the inspector fields: message localization
 * id, welcome flag, close button and background visibility. The step finishes right after
 * dispatching and does not hide the window on exit.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.Windows.Tutorial;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class ShowFullLinaWindowStep : TutorialStep
    {
        public string MessageLocId;
        public bool IsWelcomeWindow;
        public bool ShowCloseButton;
        public bool ShowBackground;

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();

            WindowWithOptionsRequest.Dispatch(new Welcome(), new FullLinaWindowOptions
            {
                IsWelcomeWindow = IsWelcomeWindow,
                TextLocId = MessageLocId,
                ShowCloseButton = ShowCloseButton,
                ShowBackground = ShowBackground
            });
            Finish();
        }
    }
}
