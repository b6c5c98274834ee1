using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Rooms.Facade;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Economy
{
    internal static class SportClub
    {
        /// <summary>The player builds the sport club (5000 coins) and skips its building time with bucks.</summary>
        public static void Open(StartedGame game)
        {
            var room = game.Get<IRoomManager>().Get(RoomType.SportClub);
            Assert.True(room.TryUnlockRequest());
            Assert.Equal(SkipResult.Skipped, game.Wait(room.TrySkipAsync()));
        }
    }
}
