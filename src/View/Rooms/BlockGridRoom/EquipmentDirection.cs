namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    /// <summary>
    /// Where a placed equipment faces, by its heading in quarter turns: 0 North, 1 East, 2 South,
    /// 3 West.
    /// </summary>
    public enum EquipmentDirection
    {
        North = 0,
        East = 1,
        South = 2,
        West = 3
    }
}
