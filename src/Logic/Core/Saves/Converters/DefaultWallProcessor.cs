/*
 * Adds a "defaultWall" value to every block of the Club room, copying the room's own "wallId" into
 * each one. It is the step that accepts version 21 and declares 22 as its goal.
 */
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class DefaultWallProcessor : IncrementalSaveConverter
    {
        public DefaultWallProcessor() {}
        protected override bool CanConvertFromVersion(int version)
        {
            return version == 21;
        }

        protected override int GoalVersion => 22;

        protected override void ConvertInternal(JObject jObject)
        {
            // A save without Rooms, roomsData or Club, or a Club without blocks, is left
            // unchanged. For example, wallId 7 with three blocks gives each block "defaultWall":
            // 7.
            JToken clubTransition = jObject["Rooms"]?["roomsData"]?["Club"];
            if (clubTransition == null)
                return;
            
            var blocks = clubTransition["blocks"]?.AsJEnumerable();
            if (blocks == null)
                return;

            var wallId = clubTransition["wallId"].Value<int>();
            foreach (JToken token in blocks)
            {
                token["defaultWall"] = wallId;
            }
        }
    }
}
