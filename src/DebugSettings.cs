using GalraLio.MyGym.Core.Strange.Entities;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym
{
    /// <summary>
    /// Developer switches, read from Resources/Settings/DebugSettingsData.
    /// </summary>
    public class DebugSettings : InspectorSettings<DebugSettingsData>
    {
    }

    /// <summary>
    /// The asset behind DebugSettings.
    /// </summary>
    public class DebugSettingsData : ScriptableObject
    {
        /// <summary>
        /// Keeps the local save when it conflicts with the server's.
        /// </summary>
        public bool UseLocalSave;

        /// <summary>
        /// Answers every purchase with a failure of ReasonToSimulate instead of processing it.
        /// </summary>
        public bool SimulatePurchaseResponse;

        public PurchaseFailureReason ReasonToSimulate;

        /// <summary>
        /// A client or profile id here loads that player's save in read-only mode.
        /// </summary>
        public string ClientId;

        public string ProfileId;
    }
}
