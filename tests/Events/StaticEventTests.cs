using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Events
{
    // The game's static events (Core.EventSystem.StaticEvent): one raised by the game's code reaches
    // the listeners that the game's logic subscribed.
    [Collection(EngineCollection.Name)]
    public class StaticEventTests
    {
        [Fact]
        public void A_claimed_visitor_quest_counts_a_trained_visitor_in_the_rank_achievements()
        {
            using (var game = new StartedGame())
            {
                // Rank 1 asks for 10 trained visitors; a visitor comes in with a quest of one treadmill run.
                var trained = game.Get<LogicRankAchievements>().tasks.Single(task => task.type == RankAchievementType.TrainVisitors);
                var visitor = ((LogicPersonManagerBase) game.Get<IPersonManager>()).CreateVisitor(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null, new List<VisitorQuestObjectiveData>
                {
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Exercise, exercise = DataTables.instance.exercises[101], iterationsGoal = 1 }
                });
                Assert.True(game.RunUntil(() => visitor.visitorQuest != null));
                visitor.visitorQuest.CompleteStep(DataTables.instance.exercises[101], 0);
                Assert.Equal(0, trained.data.stepsCompleted);

                // The claim (VisitorQuestsManager) sends TrainVisitor, which LogicRankAchievements hears.
                Assert.True(visitor.visitorQuest.Claim());

                Assert.Equal(1, trained.data.stepsCompleted);
            }
        }
    }
}
