using System;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Quests.Base;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// An objective of a sport lane quest: hand over a number of sportsmen of one type. Progress is
    /// the number of such sportsmen the club has right now, asked for through the given getter; a
    /// claimed quest marks its objectives done in the data.
    /// </summary>
    public class SportObjectiveLogic<T> : BaseQuestObjectiveLogic<T> where T : SportObjectiveData
    {
        private readonly Func<SportObjectiveLogic<T>, int> getIterationsDone;

        public SportObjectiveLogic(T data, Func<SportObjectiveLogic<T>, int> getIterationsDone) : base(data)
        {
            this.getIterationsDone = getIterationsDone;
        }

        public SportsmanType sportsmanType => data.sportsmanType;

        public override int IterationsDone => getIterationsDone(this);

        public override int IterationsLeft => Math.Max(0, IterationsGoal - IterationsDone);

        public override bool Completed => data.iterationsDone >= data.iterationsGoal || IterationsDone >= IterationsGoal;
    }
}
