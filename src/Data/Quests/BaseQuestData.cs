/*
 * Holds state common to every quest type; only the JsonProperty fields are saved, and IsReference
 * writes shared instances as references in JSON. GetTime formats the timer's TimeSpan, or returns
 * an empty string when no timer is set.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.View;

namespace GalraLio.MyGym.Data.Quests
{
    [JsonObject(MemberSerialization.OptIn, IsReference = true)]
	public abstract class BaseQuestData
	{
		#region Fields
		[JsonProperty]
		public bool         claimed;
        [JsonProperty]
        public bool         isNew = true;
		[JsonProperty]
		public QuestType    type;
		[JsonProperty]
		public int          iterationsDone;
		[JsonProperty]
		public TimerFloat   timer;
		#endregion

		[JsonProperty]
		public bool shouldBecomeSportsman;
		
		#region Constructors
		public BaseQuestData(QuestType type)
		{
			this.type = type;
		}
		#endregion

		public string GetTime()
		{
			return timer != null ? PrintHelper.GetTimeString(timer.TimeSpan) : string.Empty;
		}
	}
}
