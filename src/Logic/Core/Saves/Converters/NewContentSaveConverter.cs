/*
 * Accepts the source version and declares the goal version that its constructor receives, and
 * leaves the JSON unchanged. SaveConverter registers it for the step from 19 to 20.
 */
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class NewContentSaveConverter : IncrementalSaveConverter
    {
        private readonly int from;

        public NewContentSaveConverter(int from, int to)
        {
            this.from = from;
            GoalVersion = to;
        }

        /// <summary>
        /// Only an exact match is accepted, so a version above or below from is declined.
        /// </summary>
        protected override bool CanConvertFromVersion(int version)
        {
            return version == from;
        }

        protected override int GoalVersion { get; }

        protected override void ConvertInternal(JObject jObject) {}
    }
}
