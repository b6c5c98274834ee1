using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Presentation.Providers;

namespace GalraLio.MyGym.Presentation.Facades.Interfaces.Club
{
    /// <summary>
    /// The rooms presenter as the room manager uses it: the rooms' views and set-up data, their
    /// sizes, and moving the camera to a room.
    /// </summary>
    public interface IPresentationClub : IPresenter<IRoomManager, IPresentationClub>, IClubInteractionProvider
    {
        IEnumerable<IRoomSetupDataInfo> RoomsSetupDataInfo { get; }

        /// <summary>
        /// Null when there is no view of that room.
        /// </summary>
        IRoomView GetRoom(RoomType type);

        void SetSize(string roomName, int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate);

        /// <summary>
        /// -1 for an unknown room.
        /// </summary>
        int GetRoomZonesCount(string roomName, string zoneNamePrefix);

        void UpdateStyle();
    }
}
