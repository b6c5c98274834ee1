using System.Collections.Generic;
using GalraLio.MyGym.Core.Timer;

namespace GalraLio.MyGym.Data.Room
{
    /// <summary>
    /// Saved state of one room.
    /// </summary>
    public class RoomData
    {
        public RoomCoordinates currentSize;

        public int expandLevel;

        /// <summary>
        /// Null unless a timed unlock is running.
        /// </summary>
        public TimerFloat expandUnlockTimer;

        /// <summary>
        /// The unlocked blocks of a block-grid room.
        /// </summary>
        public List<RoomBlockData> blocks;
    }

    /// <summary>
    /// Saved state of one unlocked block: its spiral index, the floor tile ids row by row and the
    /// wall sector paints keyed by WallSectorId.SerializedValue.
    /// </summary>
    public class RoomBlockData
    {
        public int index;

        public int[] floorTiles;

        public Dictionary<int, int> walls;
    }
}
