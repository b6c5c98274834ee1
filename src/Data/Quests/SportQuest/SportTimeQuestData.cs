/*
 * Sport quest that also saves newQuestTimer alongside the base timer.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;

namespace GalraLio.MyGym.Data.Quests.SportQuest
{
	public class SportTimeQuestData : SportQuestData
	{
        #region Fields
        [JsonProperty]
		public TimerFloat newQuestTimer;
        #endregion
    }  
}
