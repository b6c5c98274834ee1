/*
 * Marks the current tutorial complete and then allows equipment editing again. It does not call
 * Finish after these calls.
 */
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class CompleteTutorialStep : TutorialStep
    {
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public IEquipmentManager EquipmentManager { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();
            LogicTutorial.CompleteCurrentTutorial();
            EquipmentManager.canEditEquip = true;
        }
    }
}
