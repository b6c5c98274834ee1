using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Debugging
{
    /// <summary>
    /// Debug record of the size each room last reached (level, size in cells, unlocked blocks),
    /// written by the room manager after every unlock or expand and logged.
    /// </summary>
    public static class Debug_SetRoomSize
    {
        public class RoomSize
        {
            public int ExpandLevel;
            public RoomCoordinates Size;
            public int[] UnlockedBlocks;
        }

        private static readonly Dictionary<string, RoomSize> sizes = new Dictionary<string, RoomSize>();

        public static IReadOnlyDictionary<string, RoomSize> Sizes => sizes;

        public static void SetSize(string roomName, int expandLevel, RoomCoordinates size, List<RoomBlock> blocks)
        {
            var unlocked = new int[blocks?.Count ?? 0];
            for (int i = 0; i < unlocked.Length; i++)
            {
                unlocked[i] = blocks[i].Index;
            }

            sizes[roomName] = new RoomSize { ExpandLevel = expandLevel, Size = size, UnlockedBlocks = unlocked };
            Debug.Log($"Room {roomName}: expand level {expandLevel}, size {size}, blocks [{string.Join(", ", unlocked)}]");
        }
    }
}
