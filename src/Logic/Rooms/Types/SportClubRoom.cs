/*
 * A Room subtype that adds nothing beyond the base constructor.
 */
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Logic.Rooms.Types
{
    public class SportClubRoom : Room
    {
        public SportClubRoom(IRoomSetupDataInfo rsdi, RoomData data) : base(rsdi, data)
        {
        }
    }
}
