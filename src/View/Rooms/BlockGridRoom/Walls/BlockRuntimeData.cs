using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    /// <summary>
    /// The view's state of one block of a block-grid room: where it is, whether it is unlocked
    /// (with the logic block that holds its paints) and the expand sign standing on it.
    /// </summary>
    public class BlockRuntimeData
    {
        public BlockRuntimeData(RoomCoordinates blockCoords, bool unlocked, RoomConductor roomConductor)
        {
            this.blockCoords = blockCoords;
            this.unlocked = unlocked;
            RoomConductor = roomConductor;
        }

        public RoomCoordinates blockCoords { get; }

        public bool unlocked { get; set; }

        /// <summary>
        /// Null for a locked block.
        /// </summary>
        public RoomBlock Block { get; set; }

        /// <summary>
        /// The expand sign, null when the block shows none.
        /// </summary>
        public UnblockableCell UnblockableCell { get; set; }

        public RoomConductor RoomConductor { get; }

        private int BlockSize => RoomConductor.RoomSetupDataInfo.blockSize;

        /// <summary>
        /// The block's spiral index in a grid of that size.
        /// </summary>
        public int Index(RoomCoordinates maxDimensions)
        {
            return blockCoords.ToSpiralBlockIndex(maxDimensions);
        }

        /// <summary>
        /// The block's origin cell in the room's local space.
        /// </summary>
        public Vector3 LocalPos => RoomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(blockCoords * BlockSize);

        public Vector3 CenterWorldPosition
        {
            get
            {
                var center = blockCoords * BlockSize + new RoomCoordinates(BlockSize / 2, BlockSize / 2);
                return RoomConductor.roomObject.transform.TransformPoint(RoomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(center));
            }
        }
    }

    public static class BlockPositionExtensions
    {
        /// <summary>
        /// Whether a border position names that block.
        /// </summary>
        public static bool EqualTo(this Position position, RoomCoordinates blockCoords)
        {
            return position.Column == blockCoords.x && position.Row == blockCoords.y;
        }
    }
}
