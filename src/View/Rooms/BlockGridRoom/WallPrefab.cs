/*
 * Pairs a border shape with the wall part prefab used for it, and is serializable so Unity can
 * store it.
 */
using System;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.Shared.Utils;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    [Serializable]
    public struct WallPrefab
    {
        public BorderType border;
        public WallPart prefab;
    }
}
