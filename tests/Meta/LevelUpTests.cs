/*
 * Raises a level-5 profile to level 6 and checks what follows. The level-up window shows, and 600
 * coins plus two stored items are granted. Its six slots show the coins, wall and floor, expansion
 * and resources. Continue then leads to the rate-us prompt, whose RateUs marks the profile as
 * already rated.
 */
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // The LevelUpSignal sequence (level-up window, rate-us prompt, offers, tutorials).
    [Collection(EngineCollection.Name)]
    public class LevelUpTests
    {
        [Fact]
        public void Reaching_level_6_shows_its_unlocks_pays_its_reward_and_then_asks_for_a_rating()
        {
            using (var game = new StartedGame(level: 5))
            {
                var profile = (LogicPlayerProfileBase) game.Get<IPlayerProfileManager>();
                int coins = game.Get<IWallet>().GetAmountOf(CurrencyType.Coins);
                int stored = game.Get<IStorage>().CountTotal;

                // The experience of level 6 comes in (playerLevels: 600 coins, Expand_03 and Storage_02).
                profile.AddExperience(profile.expLevels.GetPrevExpThreshold(6) - profile.experience);

                var window = game.Gui.levelUp;
                Assert.True(window.isVisible);
                // Both balances are compared with values read before the experience was added, so
                // only the level's reward is counted.
                Assert.Equal(coins + 600, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                Assert.Equal(stored + 2, game.Get<IStorage>().CountTotal);
                // The slots: the coins, the wall paint and the floor of level 6, the club's expansion, two resources.
                Assert.Equal(6, window.items.Count);
                Assert.Equal("+600", window.items[0].transform.Find("Coins/CoinsTxt").GetComponent<Text>().text);
                // The wall and floor slots are waited for because they may fill in later; the
                // other slot checks read at once.
                Assert.True(game.RunUntil(() => window.items.Count(item => Shows(item, "WallFloor")) == 2));
                Assert.Equal(1, window.items.Count(item => Shows(item, "Expand")));
                Assert.Equal(2, window.items.Count(item => Shows(item, "Resources")));

                window.btnContinue.onClick.Invoke();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<RateUsViewModel>() != null));
                Object.FindObjectOfType<RateUsViewModel>().RateUs();

                Assert.True(profile.alreadyRateUs);
            }
        }

        /// <summary>
        /// A slot shows a part only when its child of that name exists and is active. A missing
        /// child yields null, which is not equal to true, so it counts as not shown.
        /// </summary>
        private static bool Shows(LevelUpUnlockItem item, string part)
        {
            return item.transform.Find(part)?.gameObject.activeSelf == true;
        }
    }
}
