/*
 * Sport quest state with a reward array and a quest type id, both non-null after construction; the
 * lane subclass adds its own isQuestClaimed flag, separate from the base claimed field.
 */
using GalraLio.MyGym.Data.Person;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Quests.SportQuest
{
    public abstract class SportQuestData : BaseQuestData
    {
        #region Fields
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        [JsonProperty]
        public SportQuestReward[]   rewards = new SportQuestReward[0];
        [JsonProperty]
        public string               questTypeId = string.Empty;
        #endregion

        #region Constructors
        public SportQuestData() : base(QuestType.Sport)
        {
            this.questTypeId = string.Empty;
        }
        #endregion
    }

	public class SportLaneQuestData : SportQuestData
	{
		#region Fields
		[JsonProperty]
		public bool isQuestClaimed;
		#endregion
	}
}
