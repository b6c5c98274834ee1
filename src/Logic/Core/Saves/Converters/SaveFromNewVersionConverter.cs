/*
 * Handles saves whose version is above Serialization.CurrentVersion by deleting every top-level
 * property except "header". It declares CurrentVersion + 1 as its goal.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class SaveFromNewVersionConverter : IncrementalSaveConverter
    {
        public SaveFromNewVersionConverter(){}

        protected override bool CanConvertFromVersion(int version)
        {
            return version > Serialization.CurrentVersion;
        }

        protected override int GoalVersion => Serialization.CurrentVersion + 1; 

        protected override void ConvertInternal(JObject jObject)
        {
            // The properties are copied to a list first, so removing them does not change the
            // sequence being looped over.
            var props = jObject.Properties().ToList();
            foreach (JProperty jProperty in props)
            {
                if (jProperty.Name != "header")
                    jObject.Remove(jProperty.Name);
            }
        }
    }
}
