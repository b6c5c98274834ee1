/*
 * Plays the Christmas add-on in a started game whose clock is shifted by a number of hours, which
 * HoursUntil computes so that the game's present lands on a chosen moment. One test collects the
 * tree's gift and waits for the save to be rewritten, then restarts later to unpack the gift for
 * coins. Another taps Santa's icon, and the third checks the tree's level gate and that a
 * collected gift is restored after the game comes back. Each step taps a button or a Finger, then
 * polls with RunUntil, because the game reacts over later frames.
 */
using System;
using System.IO;
using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Addons.Xmas.Santa;
using GalraLio.MyGym.Addons.Xmas.Tree;
using GalraLio.MyGym.Addons.Xmas.UI.Windows;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Host;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Events
{
    // The Christmas add-on (Xmas_Timeline: gifts are received from 10 December to 7 January
    // and unpacked until 14 January), played on the game's clock moved into those days.
    [Collection(EngineCollection.Name)]
    public class XmasTests
    {
        [Fact]
        public void The_days_gift_collected_under_the_tree_gives_its_coins_when_unpacked()
        {
            // The offset is computed when this line runs, so the game's clock starts at the target
            // moment measured from the real present.
            using (var game = new StartedGame(level: 6, clockHours: HoursUntil(new DateTime(2026, 12, 20, 12, 0, 0))))
            {
                // The tree holds the day's gift; the player taps its icon and the gift falls under it.
                var xmas = game.Get<IXmasLogic>();
                var tree = Object.FindObjectOfType<TreeView>();
                // The icon holder only exists after the game has run some frames; tapping earlier
                // would dereference null.
                Assert.True(game.RunUntil(() => tree.iconHolder != null));
                // Taken before the tap, so the later wait proves the collection itself was written
                // to the save.
                var saved = File.GetLastWriteTimeUtc(game.Host.SavePath);
                tree.iconHolder.icon.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => xmas.GetAllCollectedGifts().Count == 1));
                Assert.Empty(xmas.GetAvailableGifts());
                Assert.True(game.RunUntil(() => File.GetLastWriteTimeUtc(game.Host.SavePath) > saved));

                // After the receiving days the tree asks for its gifts to be unpacked; the player
                // opens the box in the gift window.
                game.Restart(HoursUntil(new DateTime(2027, 1, 10, 12, 0, 0)));
                // The logic and the tree are fetched again after Restart, so the checks use the
                // restarted game's objects and not the ones taken before.
                xmas = game.Get<IXmasLogic>();
                tree = Object.FindObjectOfType<TreeView>();
                Assert.True(game.RunUntil(() => tree.iconHolder != null));
                tree.iconHolder.icon.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<ChristmasGiftWindowViewModel>()?.GiftCount == 1));
                var box = Object.FindObjectOfType<ChristmasGiftWindowViewModel>();
                var wallet = game.Get<IWallet>();
                // Read right before opening, so the assertion measures only the gift's reward,
                // whatever the player already held.
                int coins = wallet.GetAmountOf(CurrencyType.Coins);
                box.OpenBox();

                // There is no RunUntil here, so OpenBox must credit the reward within the call.
                Assert.Equal(coins + XmasLogic.GiftRewardCoins, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.False(xmas.PlayerHasSomeGiftsToUnpack);
            }
        }

        [Fact]
        public void Santa_tapped_in_the_event_opens_his_window()
        {
            using (var game = new StartedGame(level: 6, clockHours: HoursUntil(new DateTime(2026, 12, 20, 12, 0, 0))))
            {
                var santa = Object.FindObjectOfType<SantaView>();
                Assert.True(game.RunUntil(() => santa.iconHolder != null));
                santa.iconHolder.icon.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is Santa));
            }
        }

        [Fact]
        public void The_tree_tapped_below_the_events_level_shows_the_level_and_gifts_collected_lie_under_it_after_a_restart()
        {
            // Both games and the ComeBack below reuse this offset. Real time keeps passing, so
            // each later run starts slightly after the first.
            float giftDays = HoursUntil(new DateTime(2026, 12, 20, 12, 0, 0));
            using (var game = new StartedGame(level: 5, clockHours: giftDays))
            {
                // Below the event's level the tree has no icon: the player taps the tree itself.
                var finger = new Finger();
                // The press goes to the tree's screen point from the main camera, since below the
                // event's level there is no icon to invoke.
                finger.Press(Camera.main.WorldToScreenPoint(Object.FindObjectOfType<TreeView>().transform.position));
                finger.Release();
                Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is ChristmasGiftsLocked));
                Assert.Equal(6, Object.FindObjectOfType<ChristmasGiftLockedViewModel>().UnlockLevel);
            }

            using (var game = new StartedGame(level: 6, clockHours: giftDays))
            {
                var tree = Object.FindObjectOfType<TreeView>();
                Assert.True(game.RunUntil(() => tree.iconHolder != null));
                tree.iconHolder.icon.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => game.Get<IXmasLogic>().GetAllCollectedGifts().Count == 1));
                // The landing position is kept to compare with the gift the restorer places after
                // the restart.
                var collected = game.Get<IXmasLogic>().GetAllCollectedGifts()[0].Position;

                // Started again, the gift lies under the tree where it landed, and is not collected twice.
                game.ComeBack(giftDays);
                var restored = Object.FindObjectOfType<TreeView>().transform.Find("GiftRestorer");
                Assert.True(game.RunUntil(() => restored.childCount == 1));
                Assert.Equal(collected, restored.GetChild(0).position);
                // Assert.Single shows the restart neither duplicated the collected gift nor
                // dropped it.
                Assert.Single(game.Get<IXmasLogic>().GetAllCollectedGifts());
            }
        }

        /// <summary>
        /// The result is negative for a moment already past. For example, a target 30 hours and 45
        /// minutes ahead gives 30.75.
        /// </summary>
        private static float HoursUntil(DateTime time) => (float) (time - DateTime.Now).TotalHours;
    }
}
