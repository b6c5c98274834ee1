/*
 * Sport objective keyed by sportsman type and sortable by goal; LaneQuestsCount pairs a quest
 * count with a start level.
 */
using System;
using GalraLio.MyGym.Data.Person;
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Quests.SportQuest
{
    public class SportObjectiveData : BaseQuestObjectiveData, IComparable<SportObjectiveData>
    {
        #region Fields
        [JsonProperty]
        public SportsmanType sportsmanType;
        #endregion

        /// <summary>
        /// Sorts by ascending iterationsGoal: goals 5 and 8 give -3, so 5 comes first.
        /// </summary>
        public int CompareTo(SportObjectiveData other)
        {
            return this.iterationsGoal - other.iterationsGoal;
        }
    }

	public class LaneQuestsCount
	{
        #region Fields
        public int questsCount;
		public int startLevel;
        #endregion
    }
}
