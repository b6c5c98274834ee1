namespace GalraLio.MyGym.Data.Room
{
    /// <summary>
    /// The kinds of rooms a gym has. The name is also the room's name (its setup data name and its
    /// key in the expand table and in the save).
    /// </summary>
    public enum RoomType
    {
        Unused = 0,
        Club = 1,
        SportClub = 2,
        PainClinic = 3,
        JuiceBar = 4,
        City = 5
    }
}
