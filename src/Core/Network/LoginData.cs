using Newtonsoft.Json;
using System;

namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// OptIn: only the members marked JsonProperty are read or written.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class LoginData
    {
        /// <summary>
        /// Is used only for compatibility with server
        /// </summary>
        [JsonProperty("level")]
        public int level = 0;

        /// <summary>
        /// Is used only for compatibility with server
        /// </summary>
        [JsonProperty("experience")]
        public int experience = 0;

        /// <summary>
        /// Corresponds to current client account server db
        /// </summary>
        [JsonProperty("profile_id")]
        public string profileId = String.Empty;

        /// <summary>
        /// Corresponds to last profile id received from server
        /// </summary>
        [JsonProperty("last_cid")]
        public string lastClientId = String.Empty;
        
        /// <summary>
        /// Client id that is in use now, kept apart from lastClientId which holds the last id the
        /// server returned.
        /// </summary>
        [JsonProperty("active_cid")]
        public string activeClientId = String.Empty;

        /// <summary>
        /// Last save time of current profile on the server
        /// </summary>
        [JsonProperty("profile_saved")]
        public DateTime profileSaved = DateTime.MinValue;
        
        /// <summary>
        ///  Last save time of current profile's client id on the server
        /// </summary>
        [JsonProperty("link_saved")]
        public DateTime linkSaved = DateTime.MinValue;
    }
}
