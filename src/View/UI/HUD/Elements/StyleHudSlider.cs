/*
 * Feeds the inherited HUD slider with club style points, passing every figure to the room capacity
 * helper with the club room type. It redraws on each style update and once when the game starts.
 * Unlike experience, it shows MAX when the helper reports the top style level.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    public class StyleHudSlider : HudSlider 
    {
        [Inject]
        public IRoomManager LogicRoomManager { get; set; }

        [Inject]
        public StyleUpdated StyleUpdated { get; set; }
        
        [Inject]
        public GameStarted GameStarted { get; set; }

        /// <summary>
        /// The total is fetched with -1 as the second argument, while the other members pass the
        /// current slider value cast to int.
        /// </summary>
        protected override int Total { get { return LogicRoomManager.RoomCapacity.GetTotalStylePoints(RoomType.Club, -1); } }

        protected override int Normalized(float value) { return LogicRoomManager.RoomCapacity.GetNormalStylePoints(RoomType.Club, (int) value); }

        protected override int Ceil(float value) { return LogicRoomManager.RoomCapacity.GetNormalStylePointsMax(RoomType.Club, (int) value); }

        protected override int Level(float value) {return LogicRoomManager.RoomCapacity.GetStyleLevel((int) value); }

        protected override bool IsMaximum(float value) { return LogicRoomManager.RoomCapacity.IsMaxStyleLevel(RoomType.Club, (int)value); }

        protected override void Start()
        {
            base.Start();
            StyleUpdated.AddListener(OnStyleUpdated);
            GameStarted.AddOnce(OnGameStarted);
        }

        private void OnGameStarted(bool isInitialSave = false)
        {
            OnStyleUpdated();
        }

        private void OnStyleUpdated()
        {
            Redraw();
        }
    }
}
