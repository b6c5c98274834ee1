/*
 * Opens the window chosen in the inspector by converting the PlayMaker window type to the real
 * window type and dispatching a window request, then finishes immediately.
 */
using HutongGames.PlayMaker;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class ShowWindowStep : TutorialStep
    {
        public PlayMakerWindowType TypeToOpen;

        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();

            WindowRequestSignal.Dispatch(TypeToOpen.ToRealType());

            Finish();
        }
    }
}
