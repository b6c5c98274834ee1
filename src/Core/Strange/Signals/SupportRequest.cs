/*
 * Mutable payload for ContactSupportRequest, holding a topic, a message and two include flags that
 * default to true.
 */
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class SupportRequest
    {
        public bool IncludeProfileId { get; set; } = true;
        public bool IncludeApplicationVersion { get; set; } = true;
        public string Topic { get; set; }
        public string Message { get; set; }

        public static SupportRequest SaveLoadingFailed
        {
            get
            {
                // Builds a new instance on each read, so callers may edit it without affecting
                // later reads.
                SupportRequest supportRequest = new SupportRequest();
                supportRequest.Topic = "Save parsing error";
                supportRequest.Message = "My game stopped at loading stage, please help me as soon as possible";
                return supportRequest;
            }
        }
    }
}
