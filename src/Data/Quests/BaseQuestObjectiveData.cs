/*
 * Progress counter and target shared by quest objectives; OptOut saves every public field.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data.Quests
{
    [JsonObject(MemberSerialization.OptOut)]
    public abstract class BaseQuestObjectiveData
    {
        #region Fields
        public int iterationsDone;
        public int iterationsGoal;
        #endregion  
    }
}
