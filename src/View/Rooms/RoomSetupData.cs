/*
 * Room configuration edited as a serialized object in the Unity inspector and read by the logic
 * through IRoomSetupDataInfo. Every interface member simply returns the public field of the same
 * name. Logic code holding the interface therefore sees the values read-only, while the inspector
 * edits the fields.
 */
using System;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// The set-up of a room laid out on its RoomConductor (see IRoomSetupDataInfo).
    /// </summary>
    [Serializable]
    public class RoomSetupData : IRoomSetupDataInfo
    {
        public RoomType roomType;
        public string name;
        public RoomExpandMode roomExpandMode;
        public RoomCoordinates initialSizeInCells;
        public RoomCoordinates maxSizeInCells;
        public int blockSize;
        public RoomCoordinates maxSizeInBlocks;
        public int floorTilesCount;
        public int autoFillUpRoomLimit;
        public int autoFillUpQueueLimit;
        public int queueRunThreshold;
        public float delayQueueStart;
        public bool noSpawnWhenTutorialRunning;
        public int adaptiveSpawnRateStartLevel;
        public float queueSpawnChancePerFreeSlotPerMinute;

        /// <summary>
        /// Explicit implementations are reachable only through an IRoomSetupDataInfo reference.
        /// Code holding a RoomSetupData uses the fields directly.
        /// </summary>
        RoomType IRoomSetupDataInfo.roomType => roomType;
        string IRoomSetupDataInfo.name => name;
        RoomExpandMode IRoomSetupDataInfo.roomExpandMode => roomExpandMode;
        RoomCoordinates IRoomSetupDataInfo.initialSizeInCells => initialSizeInCells;
        RoomCoordinates IRoomSetupDataInfo.maxSizeInCells => maxSizeInCells;
        int IRoomSetupDataInfo.blockSize => blockSize;
        RoomCoordinates IRoomSetupDataInfo.maxSizeInBlocks => maxSizeInBlocks;
        /// <summary>
        /// The interface member is capitalised FloorTilesCount, but it maps to the lower-case
        /// field.
        /// </summary>
        int IRoomSetupDataInfo.FloorTilesCount => floorTilesCount;
        int IRoomSetupDataInfo.autoFillUpRoomLimit => autoFillUpRoomLimit;
        int IRoomSetupDataInfo.autoFillUpQueueLimit => autoFillUpQueueLimit;
        int IRoomSetupDataInfo.queueRunThreshold => queueRunThreshold;
        float IRoomSetupDataInfo.delayQueueStart => delayQueueStart;
        bool IRoomSetupDataInfo.noSpawnWhenTutorialRunning => noSpawnWhenTutorialRunning;
        int IRoomSetupDataInfo.adaptiveSpawnRateStartLevel => adaptiveSpawnRateStartLevel;
        float IRoomSetupDataInfo.queueSpawnChancePerFreeSlotPerMinute => queueSpawnChancePerFreeSlotPerMinute;
    }
}
