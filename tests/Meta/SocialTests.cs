using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.Friends;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // Jobs 27-32, the social part of the game. The game server is not rebuilt and nothing listens
    // where the network settings point, so every server call fails (ConnectionFailed) and the game
    // handles that as its code does; the built-in demo friend (Lina) needs no server.
    [Collection(EngineCollection.Name)]
    public class SocialTests
    {
        // Job 27: the HUD's friends button opens the friends window with its three tabs.
        [Fact]
        public void The_friends_window_lists_the_premade_friend_and_offline_finds_no_one_to_follow()
        {
            using (var game = new StartedGame())
            {
                var friends = OpenFriends(game);

                Assert.True(game.RunUntil(() => friends.InternetUnavailable));
                var lina = Assert.Single(friends.VisibleItems);
                Assert.True(lina.Player.IsLina);
                Assert.Equal(PlayerType.Friend, lina.Player.Type);
                Assert.False(lina.CanBeUnfollowed);

                friends.CurrentTab = (int) FriendsTabType.Followers;
                Assert.True(friends.NoFollowersYet);
                Assert.Empty(friends.VisibleItems);

                friends.CurrentTab = (int) FriendsTabType.FindFriends;
                Assert.True(friends.NoMoreFriendSuggestions);
                Assert.Equal(0, game.Get<IFriendsManager>().TotalFollowers);
            }
        }

        // Job 28: SwitchToAnotherGym loads Lina's gym from Resources (Saves/savegame_demo) in the
        // demo mode; the back button (RestoreMyGym) brings the player's own gym back.
        [Fact]
        public void Visiting_the_premade_friend_shows_her_gym_and_the_back_button_brings_the_players_gym_back()
        {
            using (var game = new StartedGame(level: 5, coins: 300))
            {
                var mode = game.Host.AppBinder.GetInstance<Game>();

                VisitLina(game);

                Assert.True(game.Get<GymOwner>().Owner.IsLina);
                Assert.Equal(10, game.Get<IPlayerProfileManager>().level);
                Assert.Equal(new[] { 1, 2 }, game.Get<IEquipmentManager>().equipment.Values.Select(e => e.estateType.id).OrderBy(id => id));
                // A passer-by comes into her gym and is shown there.
                var people = Object.FindObjectOfType<PresentationPersonManager>();
                Assert.True(game.RunUntil(() => game.Get<IPersonManager>().persons.Values.OfType<PersonPasserby>().Any(p => people.GetCharacterActor(p.id) != null)));

                game.Gui.hud.Get<BackHudButton>().GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => mode.IsInMainMode && game.Host.SplashRemoved));

                Assert.Equal(5, game.Get<IPlayerProfileManager>().level);
                Assert.Equal(300, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            }
        }

        // Job 29: the player likes a visited gym (offline the server's count is not there); the
        // like is sent once, when he leaves the gym.
        [Fact]
        public void A_like_given_in_a_visited_gym_is_sent_when_leaving_it()
        {
            using (var game = new StartedGame())
            {
                var liked = new List<int>();
                game.Host.AppBinder.GetInstance<GymLiked>().AddListener(liked.Add);
                VisitLina(game);
                var likes = Object.FindObjectOfType<LikesPanelViewModel>();
                game.Settle();

                likes.Like();

                Assert.True(likes.AlreadyLiked);
                Assert.Equal(1, likes.Likes);
                game.Gui.hud.Get<BackHudButton>().GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => game.Host.AppBinder.GetInstance<Game>().IsInMainMode && game.Host.SplashRemoved));
                Assert.Equal(new[] { 1 }, liked);
            }
        }

        // Job 30: the HQ's leaderboard tile opens the leaderboard, whose pages come from the server.
        [Fact]
        public void Offline_the_leaderboard_opened_from_the_hq_shows_its_error_state()
        {
            using (var game = new StartedGame(level: 5))
            {
                Object.FindObjectOfType<GalraLio.MyGym.Presentation.Openers.HqOpener>().TryClick();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is HQ && Object.FindObjectOfType<HqViewModel>()?.LeaderboardViewModel != null));
                var tile = Object.FindObjectOfType<HqViewModel>().LeaderboardViewModel;
                Assert.False(tile.IsLocked);

                tile.OnClickAction();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<LeaderboardWindowViewModel>()?.ErrorHappened == true));
                var board = Object.FindObjectOfType<LeaderboardWindowViewModel>();
                Assert.False(board.IsLoading);
                Assert.Empty(board.AllRecords);

                board.SwitchToFriends();
                Assert.True(game.RunUntil(() => !board.IsLoading));
                Assert.True(board.ErrorHappened);
                Assert.False(board.HasMoreRecordsDown);
            }
        }

        // Job 31: asking for and giving repair help are server calls only (no screen calls them).
        [Fact]
        public void Offline_asking_for_and_giving_repair_help_fail_and_the_hud_shows_the_lost_connection()
        {
            using (var game = new StartedGame())
            {
                var api = (ServerApi) game.Get<IServerApi>();
                var equipment = game.Get<IEquipmentManager>().equipment.Keys.First();

                var asked = game.Wait(api.AskForHelpAsync(equipment));
                var given = game.Wait(api.ProvideHelpAsync(Player.LinaProfileId, equipment));

                Assert.False(asked.IsOk);
                Assert.Equal(GenericNetworkStatus.ConnectionFailed, asked.GenericStatus);
                Assert.Equal(GenericNetworkStatus.ConnectionFailed, given.GenericStatus);
                Assert.True(game.Gui.hud.GetComponentInChildren<InternetCheckerView>(true).gameObject.activeSelf);
            }
        }

        // Job 32: the friends window's Facebook button signs in (the stand-in signs in the local
        // user); linking the account needs the server, so offline it stays signed in but not
        // linked, and the Facebook bonus is not given.
        [Fact]
        public void Offline_a_facebook_sign_in_is_not_linked_and_gives_no_bonus()
        {
            using (var game = new StartedGame())
            {
                var network = game.Get<ISocialManager>().Get<FacebookNetwork>();
                Assert.Equal(SocialNetworkState.LoggedOut, network.State);
                int fitBucks = game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks);
                var friends = OpenFriends(game);

                friends.TryConnectFacebook();

                Assert.True(game.RunUntil(() => network.State == SocialNetworkState.LoggedIn));
                Assert.False(game.Get<IPlayerProfileManager>().wasFBConnected);
                Assert.Equal(fitBucks, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }

        private static FriendsWindowViewModel OpenFriends(StartedGame game)
        {
            game.Gui.hud.Get<FriendsHudButton>().GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => Object.FindObjectOfType<FriendsWindowViewModel>()?.VisibleItems.Count > 0));
            return Object.FindObjectOfType<FriendsWindowViewModel>();
        }

        // The friends window's "visit" on Lina, until her gym is shown.
        private static void VisitLina(StartedGame game)
        {
            OpenFriends(game).VisibleItems.Single(friend => friend.Player.IsLina).Visit();
            var mode = game.Host.AppBinder.GetInstance<Game>();
            Assert.True(game.RunUntil(() => !mode.IsInMainMode && game.Host.SplashRemoved));
        }
    }
}
