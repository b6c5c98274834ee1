/*
 * Window feature config read from JSON: the window under test and the variant key used for it.
 */
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI;
using Newtonsoft.Json;
using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.Configs
{
    /// <summary>
    /// Configuration with a groups characteristics
    /// </summary>
    
    public class WindowFeatureConfig : FeatureConfig
    {
        /// <summary>
        /// Json.NET fills the private setters because the properties carry JsonProperty.
        /// </summary>
        [JsonProperty("window")]
        [JsonConverter(typeof(WindowTypeErrorConverter))]
        public WindowType Window { get; private set; }
        
        [JsonProperty("key")]
        public string Key { get; private set; }
    }   
}
