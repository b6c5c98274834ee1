using System;

namespace GalraLio.MyGym.Core.Network.Requests
{
    /// <summary>
    /// Whether a request's result may be kept and answered again without sending (RequestCache),
    /// for how long, and which results qualify.
    /// </summary>
    public class CachingOptions
    {
        public static CachingOptions NoCaching => new CachingOptions { Enabled = false };

        public bool Enabled { get; set; }

        public int ExpirationSeconds { get; set; }

        /// <summary>Asked after the request ran; null means every result qualifies.</summary>
        public Func<bool> CanBeCached { get; set; }
    }
}
