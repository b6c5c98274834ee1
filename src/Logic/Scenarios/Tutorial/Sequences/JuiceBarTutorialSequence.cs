/*
 * Declares the juice bar tutorial sequence, which is needed once the juice bar feature check
 * returns CanUse. Init listens for room unlocks only while the feature is not yet usable. When the
 * juice bar unlocks, the handler asks LogicTutorial to start the needed sequences, and this one
 * can then qualify. Both listeners are removed when the game mode context is removed.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences
{
    public class JuiceBarTutorialSequence : TutorialSequence
    {
        [Inject] 
        public LogicJuiceBar LogicJuiceBar { get; set; }

        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public GameModeContextRemoved GameModeContextRemoved { get; set; }

        public override string Id => "TutorSequenceJuiceBar";

        public override bool IsNeeded => LogicJuiceBar.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.CanUse;

        /// <summary>
        /// Unlocks of other room types are ignored, so only the juice bar unlock triggers a
        /// re-check.
        /// </summary>
        private void OnRoomUnlock(RoomType type)
        {
            if (type == RoomType.JuiceBar) LogicTutorial.StartNeededSequences();
        }

        public override bool Init()
        {
            if (LogicJuiceBar.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.CanUse) return false;
                
            RoomManager.OnRoomUnlockComplete += OnRoomUnlock;
            GameModeContextRemoved.AddListener(CleanUp);
            return true;
        }

        private void CleanUp()
        {
            // Removes itself from the context-removed signal and then the room-unlock handler,
            // undoing both registrations made in Init.
            GameModeContextRemoved.RemoveListener(CleanUp);
            RoomManager.OnRoomUnlockComplete -= OnRoomUnlock;
        }
    }
}
