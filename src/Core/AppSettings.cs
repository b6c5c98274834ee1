using GalraLio.MyGym.Core.Strange.Entities;
using UnityEngine;

namespace GalraLio.MyGym.Core
{
    /// <summary>
    /// Application-wide settings, read from Resources/Settings/AppSettingsData.
    /// </summary>
    public class AppSettings : InspectorSettings<AppSettingsData>
    {
    }

    /// <summary>
    /// The asset behind AppSettings.
    /// </summary>
    public class AppSettingsData : ScriptableObject
    {
        /// <summary>
        /// The scene holding the gym, loaded additively after the loader scene.
        /// </summary>
        public string MainSceneName;

        public string SupportEmail;

        public string FacebookId;

        public string InstagramId;

        /// <summary>
        /// QualitySettings.asyncUploadTimeSlice (milliseconds per frame) while the game starts and
        /// once it runs.
        /// </summary>
        public int AsyncUploadTimeSliceStartup;

        public int AsyncUploadTimeSliceInGame;
    }
}
