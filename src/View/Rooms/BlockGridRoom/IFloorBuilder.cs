/*
 * Declares a floor painting builder whose Mode is either Instant or Batch. Tiles are selected and
 * painted with a sprite, optionally animated, and Commit returns the painting as a list of
 * FloorPaintStep. Revert, Reset and Build complete the interface.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    public enum FloorBuilderModeType
    {
        Instant,
        Batch
    }

    public interface IFloorBuilder
    {
        FloorBuilderModeType Mode { get; set; }
        
        RoomCoordinates SelectedTile { get; }

        void Reset();
        void PaintTile(RoomCoordinates coordinates, Identifiable<Sprite> floor, bool animate = false);
        void Select(RoomCoordinates tile);
        List<FloorPaintStep> Commit();
        void Revert();
        void Build();
    }
}
