using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Addons.Xmas.Network;
using GalraLio.MyGym.Addons.Xmas.Tree;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Components;
using GalraLio.MyGym.View.UI.HUD.Elements;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.Windows.Friends;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Economy;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // Friends, visits, likes, the leaderboard, repair help, the social networks and the mailbox's
    // messages, against the game server's stand-in started in this process (ServerStandIn): each
    // player is a game started in his own data folder, one after the other. The built-in demo
    // friend (Lina) needs no server.
    [Collection(EngineCollection.Name)]
    public class SocialTests
    {
        private const string LocalAccountFile = "sdk-local-account.json";
        // The start-up sign-ins to Google Play left (AutoLoginSocialNetwork): 0 when the player refused them.
        private const string GooglePlayStartAttempts = "GooglePlayAttempts";

        // Player B exists; player A finds him among the friends window's suggestions,
        // follows him from his gym's owner card (B is then under A's followees) and unfollows him
        // from the followees tab.
        [Fact]
        public void A_player_finds_another_among_the_suggestions_follows_him_and_unfollows_him()
        {
            using (ServerStandIn.Start())
            {
                string b = PlayerOnline();
                using (var a = new StartedGame())
                {
                    Visit(a, b);
                    Object.FindObjectOfType<GymOwnerViewModel>().Follow();
                    Assert.True(a.RunUntil(() => a.Get<IFriendsManager>().TotalFollowers == 1));
                    Back(a);

                    var friends = OpenFriends(a);
                    friends.CurrentTab = (int) FriendsTabType.Followers;
                    Assert.True(a.RunUntil(() => friends.VisibleItems.Any(f => f.Player.ProfileId == b)));
                    var followee = friends.VisibleItems.Single(f => f.Player.ProfileId == b);
                    Assert.True(followee.CanBeUnfollowed);
                    followee.Unfollow();
                    a.Gui.confirmWnd.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();
                    Assert.True(a.RunUntil(() => a.Get<IFriendsManager>().TotalFollowers == 0));
                }
            }
        }

        // The friends window's "visit" shows the other player's gym from his save on the
        // server (demo mode); the back button (RestoreMyGym) brings the player's own gym back.
        [Fact]
        public void Visiting_another_player_shows_his_gym_from_the_server_and_the_back_button_brings_the_players_gym_back()
        {
            using (ServerStandIn.Start())
            {
                string b = PlayerOnline(level: 6);
                using (var a = new StartedGame(level: 3, coins: 300))
                {
                    Visit(a, b);

                    Assert.Equal(b, a.Get<GymOwner>().Owner.ProfileId);
                    Assert.Equal(6, a.Get<IPlayerProfileManager>().level);

                    Back(a);
                    Assert.Equal(3, a.Get<IPlayerProfileManager>().level);
                    Assert.Equal(300, a.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                }
            }
        }

        // Offline: SwitchToAnotherGym loads Lina's gym from Resources (Saves/savegame_demo)
        // in the demo mode; the back button (RestoreMyGym) brings the player's own gym back.
        [Fact]
        public void Visiting_the_premade_friend_shows_her_gym_and_the_back_button_brings_the_players_gym_back()
        {
            using (var game = new StartedGame(level: 5, coins: 300))
            {
                var mode = game.Host.AppBinder.GetInstance<Game>();

                OpenFriends(game).VisibleItems.Single(friend => friend.Player.IsLina).Visit();
                Assert.True(game.RunUntil(() => !mode.IsInMainMode && game.Host.SplashRemoved));

                Assert.True(game.Get<GymOwner>().Owner.IsLina);
                Assert.Equal(10, game.Get<IPlayerProfileManager>().level);
                Assert.Equal(new[] { 1, 2 }, game.Get<IEquipmentManager>().equipment.Values.Select(e => e.estateType.id).OrderBy(id => id));
                // A passer-by comes into her gym and is shown there.
                var people = Object.FindObjectOfType<PresentationPersonManager>();
                Assert.True(game.RunUntil(() => game.Get<IPersonManager>().persons.Values.OfType<PersonPasserby>().Any(p => people.GetCharacterActor(p.id) != null)));

                Back(game);
                Assert.Equal(5, game.Get<IPlayerProfileManager>().level);
                Assert.Equal(300, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            }
        }

        // A likes B's gym; the like is sent when he leaves it (GymLiked), for B even when
        // he goes on from there to C's gym, so B's count is 1 on the next visit; liking again
        // takes it back.
        [Fact]
        public void A_like_given_in_a_visited_gym_is_sent_when_leaving_it_and_a_second_like_takes_it_back()
        {
            using (ServerStandIn.Start())
            {
                string b = PlayerOnline();
                string c = PlayerOnline();
                using (var a = new StartedGame())
                {
                    var liked = new List<int>();
                    a.Host.AppBinder.GetInstance<GymLiked>().AddListener(liked.Add);

                    var likes = VisitAndReadLikes(a, b);
                    Assert.Equal(0, likes.Likes);
                    likes.Like();
                    likes = VisitAndReadLikes(a, c);
                    Assert.Equal(new[] { 1 }, liked);
                    Assert.Equal(0, likes.Likes);
                    Back(a);

                    likes = VisitAndReadLikes(a, b);
                    Assert.Equal(1, likes.Likes);
                    Assert.True(likes.AlreadyLiked);
                    likes.Like();
                    Back(a);

                    likes = VisitAndReadLikes(a, b);
                    Assert.Equal(0, likes.Likes);
                    Assert.False(likes.AlreadyLiked);
                }
            }
        }

        // The HQ's leaderboard tile opens the leaderboard: the players ranked by the fit
        // points of their saves on the server, the player's own place marked; the friends tab
        // keeps the player and those he follows.
        [Fact]
        public void The_leaderboard_opened_from_the_hq_ranks_the_players_by_fit_points_and_its_friends_tab_filters()
        {
            using (ServerStandIn.Start())
            {
                string b = PlayerOnline(level: 5, fitPoints: 40);
                using (var a = new StartedGame(level: 5))
                {
                    a.Get<IPlayerProfileManager>().AddFitPoints(25);
                    a.ComeBack();
                    string me = a.Get<LocallySavedData>().ProfileId;

                    Object.FindObjectOfType<GalraLio.MyGym.Presentation.Openers.HqOpener>().TryClick();
                    Assert.True(a.RunUntil(() => a.Gui.windows.GetCurrentType() is HQ && Object.FindObjectOfType<HqViewModel>()?.LeaderboardViewModel != null));
                    var tile = Object.FindObjectOfType<HqViewModel>().LeaderboardViewModel;
                    Assert.False(tile.IsLocked);
                    tile.OnClickAction();
                    Assert.True(a.RunUntil(() => Object.FindObjectOfType<LeaderboardWindowViewModel>()?.MyRecord.PlayerScore == 25));
                    var board = Object.FindObjectOfType<LeaderboardWindowViewModel>();

                    var ranked = board.AllRecords.Where(r => r.ProfileId == b || r.ProfileId == me).ToList();
                    Assert.Equal(new[] { b, me }, ranked.Select(r => r.ProfileId));
                    Assert.Equal(new[] { 40, 25 }, ranked.Select(r => r.PlayerScore));
                    Assert.Equal(board.AllRecords.IndexOf(ranked[1]) + 1, board.MyRecord.PlayerPlace);
                    Assert.True(ranked[1].IsMe);

                    board.SwitchToFriends();
                    Assert.True(a.RunUntil(() => board.IsFriendsOnly && !board.IsLoading));
                    Assert.Equal(new[] { me }, board.AllRecords.Select(r => r.ProfileId));
                }
            }
        }

        // Repair help and its mailbox message: B asks for help with a broken treadmill (the
        // server api; no screen asks), A sees him needing help in the friends window and gives it;
        // B's first mailbox poll on his next start brings EquipmentFixed: the treadmill shows its
        // help-received icon, and B's tap on it repairs it and removes the message.
        [Fact]
        public void Help_given_by_another_player_arrives_in_the_mailbox_and_a_tap_on_the_machine_repairs_it()
        {
            using (ServerStandIn.Start())
            using (var b = new StartedGame(level: 3))
            {
                SavedGym.WithEquipment(b, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club,
                    position = new RoomCoordinates(3, 3), state = EquipmentState.Broken
                });
                Assert.True(b.Wait(((ServerApi) b.Get<IServerApi>()).AskForHelpAsync(10)).IsOk);
                string bId = b.Get<LocallySavedData>().ProfileId;

                using (var a = new StartedGame())
                {
                    var friends = OpenFriends(a);
                    friends.CurrentTab = (int) FriendsTabType.FindFriends;
                    Assert.True(a.RunUntil(() => friends.VisibleItems.Any(f => f.Player.ProfileId == bId)));
                    Assert.True(friends.VisibleItems.Single(f => f.Player.ProfileId == bId).NeedHelp);
                    Assert.True(a.Wait(((ServerApi) a.Get<IServerApi>()).ProvideHelpAsync(bId, 10)).IsOk);
                }

                b.Restart();
                var treadmill = b.Get<IEquipmentManager>().FindEquipment(10);
                Assert.True(b.RunUntil(() => treadmill.state == EquipmentState.BrokenHelpReceived));
                var actor = Object.FindObjectOfType<PresentationEquipmentManagerGame>().GetEquipmentActor(10);
                actor.overheadUIIcon.GetComponent<FixedEquipIcon>().OnClick.Invoke();

                Assert.Equal(EquipmentState.Idle, treadmill.state);
                var api = b.Get<IServerApi>();
                Assert.True(b.RunUntil(() => b.Wait(api.GetAllMessages(DateTime.MinValue)).Result.messages.Length == 0));
            }
        }

        // The friends window's Facebook button signs in (the stand-in signs in the local user of
        // the data folder, kept in its sdk-local-account.json) and links the account on the
        // server, then posts the friends; the Facebook bonus is paid, once. The same local user
        // signed in from another data folder, on a profile of its own, shows the social conflict.
        [Fact]
        public void A_facebook_sign_in_is_linked_and_paid_once_and_the_same_id_on_another_profile_shows_the_social_conflict()
        {
            using (ServerStandIn.Start())
            {
                string account;
                using (var a = new StartedGame())
                {
                    var wallet = a.Get<IWallet>();
                    int fitBucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                    var network = a.Get<ISocialManager>().Get<FacebookNetwork>();
                    var friends = OpenFriends(a);
                    var friendsManager = a.Get<IFriendsManager>();
                    Assert.True(a.RunUntil(() => friendsManager.NextRefreshTime != default(DateTime)));
                    var listed = friendsManager.NextRefreshTime;

                    friends.TryConnectFacebook();
                    Assert.True(a.RunUntil(() => network.State == SocialNetworkState.LoggedInAndSynced));
                    // The friends, posted, expire the list (FriendsExpired), which is fetched again.
                    Assert.True(a.RunUntil(() => friendsManager.NextRefreshTime > listed));
                    int bonus = DataTables.instance.balanceData.Social.facebookConnectReward;
                    Assert.True(a.Get<IPlayerProfileManager>().wasFBConnected);
                    Assert.Equal(fitBucks + bonus, wallet.GetAmountOf(CurrencyType.FitBucks));

                    friends.TryConnectFacebook();
                    Assert.True(a.RunUntil(() => network.State == SocialNetworkState.LoggedInAndSynced));
                    Assert.Equal(fitBucks + bonus, wallet.GetAmountOf(CurrencyType.FitBucks));
                    account = File.ReadAllText(Path.Combine(a.Host.PersistentDataPath, LocalAccountFile));
                }

                using (var b = StartedWithAccountOf(account))
                {
                    OpenFriends(b).TryConnectFacebook();

                    var conflict = Object.FindObjectOfType<OverlayUi>().saveConflict;
                    Assert.True(b.RunUntil(() => conflict.gameObject.activeSelf));
                    Assert.Equal("Wow! Another progress found", conflict.transform.Find("txtHeader").GetComponent<Text>().text);
                }
            }
        }

        // The social conflict with the server gone when the player taps "use cloud": the restore
        // fails, and the sign-in (the friends window's LoginAndSync) ends with the network
        // LoggedIn.
        [Fact]
        public void A_social_conflict_whose_cloud_restore_fails_ends_the_sign_in_logged_in()
        {
            var server = ServerStandIn.Start();
            using (server)
            {
                string account;
                using (var a = new StartedGame())
                {
                    OpenFriends(a).TryConnectFacebook();
                    Assert.True(a.RunUntil(() => a.Get<ISocialManager>().Get<FacebookNetwork>().State == SocialNetworkState.LoggedInAndSynced));
                    account = File.ReadAllText(Path.Combine(a.Host.PersistentDataPath, LocalAccountFile));
                }

                using (var b = StartedWithAccountOf(account))
                {
                    var network = b.Get<ISocialManager>().Get<FacebookNetwork>();
                    var login = network.LoginAndSync(b.Get<IUserLegal>());
                    var conflict = Object.FindObjectOfType<OverlayUi>().saveConflict;
                    var useCloud = conflict.transform.Find("btnUseCloud").GetComponent<Button>();
                    Assert.True(b.RunUntil(() => conflict.gameObject.activeSelf && useCloud.interactable));

                    server.Dispose();
                    useCloud.onClick.Invoke();
                    Assert.True(b.RunUntil(() => login.IsCompleted));
                    Assert.Equal(SocialNetworkState.LoggedIn, network.State);
                }
            }
        }

        // Google Play (its sign-in at the first starts refused: no start-up attempt left):
        // the settings window's Google Play toggle signs in the local user and links him on the
        // server; at the next start the game signs him in again by itself.
        [Fact]
        public void A_google_play_sign_in_from_the_settings_toggle_is_linked_and_signed_in_again_at_the_next_start()
        {
            using (ServerStandIn.Start())
            using (var game = new StartedGame(() => PlayerPrefs.SetInt(GooglePlayStartAttempts, 0)))
            {
                var network = game.Get<ISocialManager>().Get(SocialNetworkType.GooglePlay);
                Assert.Equal(SocialNetworkState.LoggedOut, network.State);
                game.Gui.hud.GetWindowOpener(new Settings()).GetComponent<Button>().onClick.Invoke();
                var indicator = Object.FindObjectsOfType<SocialNetworkIndicator>().Single(i => i.name == "GooglePlay");
                var label = indicator.transform.Find("text").GetComponent<Text>();
                Assert.True(game.RunUntil(() => label.text == Loc.Get("settingsDisconnected")));

                indicator.GetComponentInChildren<Toggle>().OnPointerClick(null);
                Assert.True(game.RunUntil(() => network.State == SocialNetworkState.LoggedInAndSynced && label.text == "Local Player"));
                var linked = game.Wait(game.Get<IServerApi>().GetSocialStatus(SocialNetworkType.GooglePlay, game.Wait(network.GetUserDataAsync()).userId)).Result;
                Assert.Equal(game.Get<LocallySavedData>().ProfileId, linked.Id);

                game.Restart();
                network = game.Get<ISocialManager>().Get(SocialNetworkType.GooglePlay);
                Assert.True(game.RunUntil(() => network.State == SocialNetworkState.LoggedInAndSynced));
            }
        }

        // The gift message: in the gift days A taps B's tree in B's gym and gives him a
        // Christmas gift; B's mailbox poll on his next start brings ChristmasGift: the gift waits
        // for him under his tree, and the message is removed.
        [Fact]
        public void A_christmas_gift_given_in_another_players_gym_arrives_in_his_mailbox_and_is_removed_once_received()
        {
            float giftDays = (float) (new DateTime(2026, 12, 20, 12, 0, 0) - DateTime.Now).TotalHours;
            using (ServerStandIn.Start())
            using (var b = new StartedGame(level: 6, clockHours: giftDays))
            {
                string bId = b.Get<LocallySavedData>().ProfileId;
                using (var a = new StartedGame(level: 6, clockHours: giftDays))
                {
                    Visit(a, bId);
                    var tree = Object.FindObjectOfType<TreeView>();
                    Assert.True(a.RunUntil(() => tree.iconHolder != null));
                    tree.iconHolder.icon.GetComponent<Button>().onClick.Invoke();

                    var xmas = a.Get<IXmasServerApi>();
                    var owner = a.Get<GymOwner>().Owner;
                    Assert.True(a.RunUntil(() => a.Wait(xmas.CanGiveGiftToFriend(owner)).Result.CanGiveGift == CanGiveGiftStatus.AlreadyGivenToday));
                }

                b.Restart(giftDays);
                Assert.True(b.RunUntil(() => b.Get<IXmasLogic>().GetAvailableGifts().Any(gift => !gift.IsDailyGift)));
                var api = b.Get<IServerApi>();
                Assert.True(b.RunUntil(() => b.Wait(api.GetAllMessages(DateTime.MinValue)).Result.messages.Length == 0));
            }
        }

        /// <summary>
        /// A player started against the server, at a level and with fit points, who comes back
        /// once (his save, posted, is on the server); gives his profile id.
        /// </summary>
        private static string PlayerOnline(int level = 1, int fitPoints = 0)
        {
            using (var game = new StartedGame(level: level))
            {
                game.Get<IPlayerProfileManager>().AddFitPoints(fitPoints);
                game.ComeBack();
                return game.Get<LocallySavedData>().ProfileId;
            }
        }

        // Another player's start on a profile of his own, signed in to the networks with the given
        // local account (Google Play's start-up sign-in refused, or it would bring that account's
        // profile back).
        private static StartedGame StartedWithAccountOf(string account)
        {
            return new StartedGame(level: 2, onStart: () =>
            {
                File.WriteAllText(Path.Combine(Application.persistentDataPath, LocalAccountFile), account);
                PlayerPrefs.SetInt(GooglePlayStartAttempts, 0);
            });
        }

        private static FriendsWindowViewModel OpenFriends(StartedGame game)
        {
            game.Gui.hud.Get<FriendsHudButton>().GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => Object.FindObjectOfType<FriendsWindowViewModel>()?.VisibleItems.Count > 0));
            return Object.FindObjectOfType<FriendsWindowViewModel>();
        }

        /// <summary>The friends window's "visit" on a player found among the suggestions, until his gym is shown.</summary>
        private static void Visit(StartedGame game, string profileId)
        {
            var friends = OpenFriends(game);
            friends.CurrentTab = (int) FriendsTabType.FindFriends;
            Assert.True(game.RunUntil(() => friends.VisibleItems.Any(f => f.Player.ProfileId == profileId)));
            friends.VisibleItems.Single(f => f.Player.ProfileId == profileId).Visit();
            var mode = game.Host.AppBinder.GetInstance<Game>();
            Assert.True(game.RunUntil(() => !mode.IsInMainMode && game.Host.SplashRemoved && game.Get<GymOwner>().Owner.ProfileId == profileId));
        }

        /// <summary>The likes panel of a visited gym, once it has read the gym's likes from the server.</summary>
        private static LikesPanelViewModel VisitAndReadLikes(StartedGame game, string profileId)
        {
            Visit(game, profileId);
            Assert.True(game.RunUntil(() => Object.FindObjectOfType<LikesPanelViewModel>()?.LikesAvailable == true));
            return Object.FindObjectOfType<LikesPanelViewModel>();
        }

        /// <summary>The back button of a visited gym, until the player's own gym is shown.</summary>
        private static void Back(StartedGame game)
        {
            var mode = game.Host.AppBinder.GetInstance<Game>();
            game.Gui.hud.Get<BackHudButton>().GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => mode.IsInMainMode && game.Host.SplashRemoved));
            game.Settle();
        }
    }
}
