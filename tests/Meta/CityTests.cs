using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Presentation.Openers;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.GlobalView;
using GalraLio.MyGym.View.UI.GlobalView.Zones;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.Windows.News;
using GalraLio.MyGym.View.UI.WindowTypes;
using HedgehogTeam.EasyTouch;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // What the player reaches in the city around the gym.
    [Collection(EngineCollection.Name)]
    public class CityTests
    {
        // The mailbox (NewsOpener) opens the news (NewsProvider: the local news and the
        // published ones of the config); the welcome news carries 500 coins. The server's messages
        // (Messaging) are not reachable, so only these show.
        [Fact]
        public void The_mailbox_shows_the_news_and_the_welcome_news_gives_its_coins_once()
        {
            using (var game = new StartedGame())
            {
                var wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins);

                Object.FindObjectOfType<NewsOpener>().TryClick();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<NewsWindowViewModel>()?.NewsChosen == true));
                var news = Object.FindObjectOfType<NewsWindowViewModel>();
                var welcome = news.AllNews.Single(entry => entry.HasCurrencyReward);
                Assert.False(welcome.IsAcquired);

                welcome.GetReward();
                welcome.GetReward();

                Assert.True(welcome.IsAcquired);
                Assert.True(game.RunUntil(() => wallet.GetAmountOf(CurrencyType.Coins) == coins + 500));
                Assert.Equal(2, news.AllNews.Count);
            }
        }

        // The HQ building opens the HQ window, whose tiles show what is open at the
        // player's level and open their windows.
        [Fact]
        public void The_hq_shows_the_trainers_open_and_the_leaderboard_locked_at_level_4_and_its_trainers_tile_opens_the_trainers()
        {
            using (var game = new StartedGame(level: 4))
            {
                Object.FindObjectOfType<HqOpener>().TryClick();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is HQ && Object.FindObjectOfType<HqViewModel>()?.StaffViewModel != null));
                var hq = Object.FindObjectOfType<HqViewModel>();
                Assert.False(hq.StaffViewModel.IsLocked);
                Assert.True(hq.LeaderboardViewModel.IsLocked);
                Assert.Equal("Opens at level 5", hq.LeaderboardViewModel.UnlockString);

                hq.StaffViewModel.OnClickAction();

                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is Trainers));
            }
        }

        // Pinching out past the switch distance turns the city's overview on: the HUD
        // leaves its modes and each zone shows its sign; a sign takes the camera to its zone and
        // opens it (a locked zone's sign its locked window), and pinching in again ends the overview.
        [Fact]
        public void Pinching_out_shows_the_city_overview_with_a_sign_per_zone_and_the_storage_sign_opens_the_storage()
        {
            using (var game = new StartedGame(level: 5))
            {
                EasyTouch.RaiseEvent(EasyTouch.EvtType.On_PinchIn, new Gesture { deltaPinch = 400f });
                Assert.True(game.RunUntil(() => game.Get<GlobalViewData>().IsGlobalViewEnabled));
                Assert.Equal(HUDMode.None, game.Gui.hud.Mode);
                Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ZoneSignViewModel>().Count(sign => !(sign.InfoProvider is DefaultZoneInfoProvider)) == 6));
                // The sport club, locked below level 8: its sign takes the camera there and shows its
                // locked window; the player closes it and pinches out again.
                Object.FindObjectsOfType<ZoneSignViewModel>().Single(sign => sign.InfoProvider is SportClubZoneInfoProvider).OnSignClicked();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is SportClubLocked));
                game.Get<GalraLio.MyGym.Core.Strange.Signals.WindowHideRequest>().Dispatch();
                EasyTouch.RaiseEvent(EasyTouch.EvtType.On_PinchIn, new Gesture { deltaPinch = 400f });
                ZoneSignViewModel storage = null;
                Assert.True(game.RunUntil(() => (storage = Object.FindObjectsOfType<ZoneSignViewModel>().SingleOrDefault(sign => sign.InfoProvider is StorageZoneInfoProvider)) != null));
                Assert.Equal("Storage", storage.Title);

                storage.OnSignClicked();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is Storage));
                game.Get<GalraLio.MyGym.Core.Strange.Signals.WindowHideRequest>().Dispatch();

                EasyTouch.RaiseEvent(EasyTouch.EvtType.On_PinchOut, new Gesture { deltaPinch = 400f });
                Assert.True(game.RunUntil(() => !game.Get<GlobalViewData>().IsGlobalViewEnabled));
                Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ZoneSignViewModel>().Length == 0));
            }
        }

        // An open sport club's sign takes the player into the club, not to its locked window.
        [Fact]
        public void The_sign_of_an_open_sport_club_takes_the_player_into_the_club()
        {
            using (var game = ClubGame.WithSportClub(level: 8, coins: 1000, fitBucks: 200))
            {
                EasyTouch.RaiseEvent(EasyTouch.EvtType.On_PinchIn, new Gesture { deltaPinch = 400f });
                ZoneSignViewModel sportClub = null;
                Assert.True(game.RunUntil(() => (sportClub = Object.FindObjectsOfType<ZoneSignViewModel>().SingleOrDefault(sign => sign.InfoProvider is SportClubZoneInfoProvider)) != null));

                sportClub.OnSignClicked();

                Assert.True(game.RunUntil(() => game.Get<IRoomManager>().ActiveRoom is SportClubRoom));
                Assert.False(game.Gui.windows.GetCurrentType() is SportClubLocked);
            }
        }
    }
}
