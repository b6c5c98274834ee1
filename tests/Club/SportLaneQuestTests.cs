using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Club
{
    // Sport lane quests: sportsmen are sent to the lane's quests for their rewards.
    [Collection(EngineCollection.Name)]
    public class SportLaneQuestTests
    {
        [Fact]
        public void A_cyclist_sent_to_the_first_lane_quest_claims_its_reward()
        {
            using (var game = ClubGame.WithSportClub(level: 10, coins: 40000, fitBucks: 500))
            {
                // The club's first lane asks for one cyclist; one was bought in the agency.
                var sportsmen = game.Get<LogicSportsmen>();
                sportsmen.CreateSportsman(SportsmanType.Sportsman_0, PersonAppearance.Gender.Male, new MoneyInfo("SportAgency", "SportAgency"));
                Assert.True(game.RunUntil(() => sportsmen.GetSportsmanCount(SportsmanType.Sportsman_0, null, PersonState.Idle) == 1));
                var lanes = game.Get<SportLaneQuestLogic>();
                var quest = lanes.CurrentLaneQuest.GetQuest(0);
                var wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins), platinum = wallet.GetAmountOf(CurrencyType.Platinum);

                // The player opens the lane and taps the quest.
                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportLaneQuest()));
                ClubGame.Tap(game.Gui.sportLaneQuest.GetComponentInChildren<SportLaneQuestsList>(true).items[0]);

                Assert.True(quest.Claimed);
                Assert.Equal(coins + quest.rewards.Where(r => r.rewardType == SportQuestRewardType.Coin).Sum(r => r.count), wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(platinum + quest.rewards.Where(r => r.rewardType == SportQuestRewardType.Platinum).Sum(r => r.count), wallet.GetAmountOf(CurrencyType.Platinum));
                Assert.Equal(0, sportsmen.GetSportsmanCount(SportsmanType.Sportsman_0, null, PersonState.Idle));

                // The lane's cooldown runs out while the game is closed: the first start saves it
                // run out (with no timer), the second loads it so; the next lane comes when the
                // player opens it.
                game.ComeBack(hoursLater: 0.05f);
                game.ComeBack(hoursLater: 0.1f);
                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportLaneQuest()));
                Assert.True(game.RunUntil(() => game.Get<SportLaneQuestLogic>().CurrentLaneQuest.State == LaneQuestState.ProgressAccumulation));
            }
        }

        [Fact]
        public void A_lane_quest_takes_only_the_cyclists_it_asks_for()
        {
            using (var game = ClubGame.WithSportClub(level: 10, coins: 40000, fitBucks: 500))
            {
                // The club holds two cyclists; the first lane asks for one, and the player claims it.
                var sportsmen = game.Get<LogicSportsmen>();
                for (int i = 0; i < 2; i++)
                    sportsmen.CreateSportsman(SportsmanType.Sportsman_0, PersonAppearance.Gender.Male, new MoneyInfo("SportAgency", "SportAgency"));
                Assert.True(game.RunUntil(() => sportsmen.GetSportsmanCount(SportsmanType.Sportsman_0, null, PersonState.Idle) == 2));
                var quest = game.Get<SportLaneQuestLogic>().CurrentLaneQuest.GetQuest(0);
                Assert.Equal(1, quest.Objectives.Single(o => o.sportsmanType == SportsmanType.Sportsman_0).IterationsGoal);

                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportLaneQuest()));
                ClubGame.Tap(game.Gui.sportLaneQuest.GetComponentInChildren<SportLaneQuestsList>(true).items[0]);

                // The quest took one cyclist; the other stays in the club.
                Assert.True(quest.Claimed);
                Assert.Equal(1, sportsmen.GetSportsmanCount(SportsmanType.Sportsman_0, null, PersonState.Idle));
            }
        }
    }
}
