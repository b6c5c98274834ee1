/*
 * Quest state tied to one juicer by id; the constructor sets QuestType.Juice and sets isNew, which
 * the base field already defaults to true.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data.Quests.Juicer
{
    [JsonObject(MemberSerialization.OptIn, IsReference = true)]
    public class JuiceQuestData : BaseQuestData
    {
        #region Fields
        [JsonProperty]
        public int juicerId;
        #endregion

        #region Constructors
        public JuiceQuestData(int juicerId) 
            : base(QuestType.Juice)
        {
            this.isNew = true;
            this.juicerId = juicerId;
        } 
        #endregion
    }
}
