using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    /// <summary>
    /// Brings the JSON of a save written by an older build up to the current serialization version.
    /// </summary>
    public interface ISaveConverter
    {
        JObject ConvertToLatest(JObject json);
    }
}
