using GalraLio.MyGym.Logic.Rooms;

namespace GalraLio.MyGym.Data.Room
{
    /// <summary>
    /// The fixed set-up of a room, as laid out on its RoomConductor in the scene: its type and
    /// name, its grid sizes and how the visitor queue in front of it fills up.
    /// </summary>
    public interface IRoomSetupDataInfo
    {
        RoomType roomType { get; }

        /// <summary>
        /// The room's name; by convention the name of its type.
        /// </summary>
        string name { get; }

        RoomExpandMode roomExpandMode { get; }

        RoomCoordinates initialSizeInCells { get; }

        RoomCoordinates maxSizeInCells { get; }

        /// <summary>
        /// Side of one block in cells (block-grid rooms); 0 for rooms without blocks.
        /// </summary>
        int blockSize { get; }

        /// <summary>
        /// Largest number of blocks along each side (block-grid rooms).
        /// </summary>
        RoomCoordinates maxSizeInBlocks { get; }

        /// <summary>
        /// Paintable floor tiles along one side of a block.
        /// </summary>
        int FloorTilesCount { get; }

        /// <summary>
        /// Persons kept in the room by auto-fill, 0 for none.
        /// </summary>
        int autoFillUpRoomLimit { get; }

        /// <summary>
        /// Places of the queue filled without waiting for the spawn chance, 0 for none.
        /// </summary>
        int autoFillUpQueueLimit { get; }

        /// <summary>
        /// Queue places below this index are reached running.
        /// </summary>
        int queueRunThreshold { get; }

        /// <summary>
        /// Seconds before the room's queue starts after the game starts.
        /// </summary>
        float delayQueueStart { get; }

        bool noSpawnWhenTutorialRunning { get; }

        /// <summary>
        /// Below this player level, a free queue place is filled at once.
        /// </summary>
        int adaptiveSpawnRateStartLevel { get; }

        float queueSpawnChancePerFreeSlotPerMinute { get; }
    }
}
