using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.UnlockWindow;
using MyGym.Tests.Start;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class RoomUnlockTests
    {
        // Below the sport club's level, a tap on the locked club shows its locked window,
        // which tells the level it opens at.
        [Fact]
        public void The_locked_sport_club_tapped_below_its_level_shows_its_locked_window()
        {
            using (var game = new StartedGame(level: 5))
            {
                ((RoomView) game.Get<IRoomManager>().GetView(RoomType.SportClub)).StartTransitionToRoom();

                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is SportClubLocked));
                Assert.Equal("The sport club opens at level 8.", game.Gui.SportClubLockedWindow.transform.Find("description").GetComponent<Text>().text);
            }
        }

        // The locked sport club's expand icon opens the unlock window; its button pays the
        // 5000 coins of the expand table and starts the 30 minutes of building, the same button then
        // skips them for bucks, and the camera takes the player into the new room. The window shows
        // the room's texts, not their keys.
        [Fact]
        public void The_sport_club_is_built_for_its_price_and_its_building_time_skipped_for_bucks()
        {
            using (var game = new StartedGame(level: 8, coins: 5000, fitBucks: 200))
            {
                var rooms = game.Get<IRoomManager>();
                var room = rooms.Get(RoomType.SportClub);
                ((RoomView) rooms.GetView(RoomType.SportClub)).StartExpand();
                UnlockWindowViewModel window = null;
                Assert.True(game.RunUntil(() => (window = Object.FindObjectOfType<UnlockWindowViewModel>()) != null && window.Title != null));
                Assert.Equal("Sport club", window.Title);

                window.OnUnlockClick();

                Assert.True(game.RunUntil(() => window.IsInWaitingMode));
                Assert.Equal("The sport club is being built.", window.MessageText);
                Assert.Equal(0, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                int bucks = room.SkipCost.value;

                window.OnUnlockClick();

                Assert.True(game.RunUntil(() => room.ExpandLevel == 1));
                Assert.Equal(200 - bucks, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
                var club = Object.FindObjectOfType<RoomsPresenterGame>() as IClubInteractionProvider;
                Assert.True(game.RunUntil(() => club.activeRoomName == RoomType.SportClub.ToString()));
            }
        }
    }
}
