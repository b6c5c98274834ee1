/*
 * Specializes the inherited room transfer by supplying "Club" as the room name.
 */
#region Usings

#endregion

namespace GalraLio.MyGym.Core.Strange.Commands.Technical
{
    public class TransferToClubCommand : TransferToRoomCommand
    {
        protected override string RoomName => "Club";
    }
}
