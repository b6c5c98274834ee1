using GalraLio.MyGym.Core.Strange.PlayMaker;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Facades;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial
{
    /// <summary>
    /// A PlayMaker action of a tutorial sequence's FSM. It is injected from the game context when
    /// its state is entered, so subclasses may use their [Inject] members after base.OnEnter();
    /// Presenter is the tutorial presenter (hints, arrows, the HUD).
    /// </summary>
    public abstract class TutorialStep : InjectableFsmStateAction
    {
        [Inject] public LogicTutorial Tutorial { get; set; }

        protected PresentationTutorial Presenter => Tutorial.Presenter;
    }
}
