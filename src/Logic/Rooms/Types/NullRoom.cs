/*
 * Stands in for a room that is absent: Exists is false and sizes are zero. Expand and unlock
 * levels are -1, cost and skippable are null, and every unlock or expand request is refused.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;

namespace GalraLio.MyGym.Logic.Rooms.Types
{
    public class NullRoom : Room
    {
        /// <summary>
        /// Uses the base class's parameterless constructor, so no setup data or room data are
        /// supplied.
        /// </summary>
        public NullRoom() : base()
        {
            
        }

        public override int SizeInCells => 0;

        public override int GetSizeInCellsAtExpandLevel(int expandLevel) => 0;

        public override RoomCoordinates CurrentSize => RoomCoordinates.Zero;

        public override bool TryExpandRequest(int blockIndex) => false;

        public override int GetNextExpandLevel() => -1;
        public override int GetExpandUnlockLevel(int expandStage) => -1;

        public override Cost GetExpandCost() => null;

        public override bool CanExpandX => false;
        public override bool CanExpandY => false;
        public override int ExpandLevel => -1;

        public override bool TryUnlockRequest() => false;
        public override ISkippable Skippable => null;
        public override bool Exists => false;
    }
}
