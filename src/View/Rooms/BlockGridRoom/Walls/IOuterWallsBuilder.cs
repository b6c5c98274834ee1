/*
 * Declares the builder for a room's outer walls. BuildWalls lays the walls out from block runtime
 * data under a root transform and exposes them as Sectors. A sector can be selected and painted
 * with a sprite, and Commit returns WallPaintStep entries.
 */
using System.Collections.Generic;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    public interface IOuterWallsBuilder
    {
        void BuildWalls(Transform blocksRoot, List<BlockRuntimeData> blocks, bool animate);
        List<WallSector> Sectors { get; }
        /// <summary>
        /// Both animate and addToStage default to true, so a call that passes only the sector and
        /// sprite does both.
        /// </summary>
        void Paint(WallSector sector, Identifiable<Sprite> sprite, bool animate = true, bool addToStage = true);
        void Select(WallSector sector);
        WallSector SelectedSector { get; }
        void Deselect();
        void Revert();
        List<WallPaintStep> Commit();
    }
}
