/*
 * Opens the trainers window and is enabled only while the trainers feature reports that it can be
 * used.
 */
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class TrainersHudButton : HudWindowOpener {
        [Inject]
        public LogicTrainers Trainers { get; set; }

        public override WindowType Type => new WindowTypes.Trainers();
        
        protected override bool CanBeEnabled => Trainers.CanUseMyFeature.CanUse;
    }
}
