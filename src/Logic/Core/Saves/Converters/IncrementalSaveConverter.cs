using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    /// <summary>
    /// One step of the save upgrade: rewrites the JSON of a save from the versions it accepts and
    /// stamps the header with GoalVersion, so the next step sees the new version.
    /// </summary>
    public abstract class IncrementalSaveConverter
    {
        private const string HeaderKey = "header";
        private const string VersionKey = "serializationVersion";

        protected abstract int GoalVersion { get; }

        protected abstract bool CanConvertFromVersion(int version);

        protected abstract void ConvertInternal(JObject jObject);

        public bool CanConvert(JObject jObject)
        {
            return CanConvertFromVersion(jObject[HeaderKey][VersionKey].Value<int>());
        }

        public void Convert(JObject jObject)
        {
            ConvertInternal(jObject);
            jObject[HeaderKey][VersionKey] = GoalVersion;
        }
    }
}
