/*
 * Quest state tied to one visitor by id, with a saved coin multiplier; the constructor sets
 * QuestType.Visitor.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Data.Quests.Visitor
{
    [JsonObject(MemberSerialization.OptIn, IsReference = true)]
    public class VisitorQuestData : BaseQuestData
    {
        #region Fields
        [JsonProperty]
        public int visitorId;

        [JsonProperty]
        public float activeCoinsMultiplier;
        #endregion

        #region Constructors
        public VisitorQuestData(int visitorId) :
            base(QuestType.Visitor)
        {
            this.visitorId = visitorId;
        }
        #endregion
    }
}
