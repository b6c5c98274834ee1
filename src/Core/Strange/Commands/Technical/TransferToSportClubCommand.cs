/*
 * Specializes the room-transfer command so that it targets the room named SportClub.
 */
namespace GalraLio.MyGym.Core.Strange.Commands.Technical
{
	public class TransferToSportClubCommand : TransferToRoomCommand
	{
		protected override string RoomName => "SportClub";
	}
}
