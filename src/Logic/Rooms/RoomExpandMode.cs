namespace GalraLio.MyGym.Logic.Rooms
{
    /// <summary>
    /// How a room grows: not at all (it is only unlocked), by a growing rectangle, or block by
    /// block on a grid.
    /// </summary>
    public enum RoomExpandMode
    {
        None,
        Linear,
        BlockGrid
    }
}
