/*
 * Handles the 23-to-24 step by copying PlayerProfile.storageData into a new top-level "Storage"
 * property, and the profile keeps its own copy. A save without storageData is unchanged.
 */
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class StorageExtractor : IncrementalSaveConverter
    {
        public StorageExtractor()
        {
        }

        protected override bool CanConvertFromVersion(int version)
        {
            return version == 23;
        }

        protected override int GoalVersion => 24;

        protected override void ConvertInternal(JObject jObject)
        {
            JToken storageData = jObject["PlayerProfile"]?["storageData"];
            if (storageData == null) return;

            // The deep clone keeps the two trees separate, so later edits to one do not appear in
            // the other. Assigning through the indexer overwrites any existing Storage.
            JToken clone = storageData.DeepClone();
            jObject["Storage"] = clone;
        }
    }
}
