using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    /// <summary>
    /// One recorded floor paint: the tile (room floor coordinates), the sprite it had and the one
    /// applied. A null From is skipped on Revert.
    /// </summary>
    public class FloorPaintStep
    {
        public readonly RoomCoordinates Coordinates;
        public readonly Sprite From;
        public readonly Identifiable<Sprite> To;

        public FloorPaintStep(RoomCoordinates coordinates, Sprite from, Identifiable<Sprite> to)
        {
            Coordinates = coordinates;
            From = from;
            To = to;
        }
    }
}
