/*
 * Numbers the eight sides of a block clockwise from North, so (side + 1) % 8 gives the next side,
 * for example NorthWest 7 to North 0.
 */
namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    public enum BlockSide
    {
        North = 0,
        NorthEast = 1,
        East = 2,
        SouthEast = 3,
        South = 4,
        SouthWest = 5,
        West = 6,
        NorthWest = 7
    }
}
