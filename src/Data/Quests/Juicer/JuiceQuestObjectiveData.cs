/*
 * Objective naming a juice storable type and an amount.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Quests.Juicer
{
	public class JuiceQuestObjectiveData : BaseQuestObjectiveData
	{
		#region Fields
		public StorableType juiceId;
        public int amount;
        #endregion
    }
}
