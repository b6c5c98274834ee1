/*
 * Inspector-edited asset holding the host list, boot URL path, request timeouts and save-upload
 * timing values. The tooltips give the timeout fields in seconds and mark which settings only the
 * BestHTTP backend reads.
 */
using System.Collections.Generic;
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.Core.Network.Core
{
    // Unlike NetworkSettings, NetworkCoreSettings contains
    // the low-level NetworkCore settings that usually shouldn't need
    // to be updated between server updates.
    public class NetworkCoreSettings : ScriptableObject
    {
        #region Core Settings
        
        [Header("Core Settings")]
        
        [ReorderableList] public List<string> hosts;
        
        /// <summary>
        /// The first entry in hosts is the boot host, so the list needs at least one entry,
        /// otherwise the index throws ArgumentOutOfRangeException.
        /// </summary>
        public string bootHost => hosts[0];

        public bool useReleaseServerInEditor;

        public string bootHostURLPath = "/data";

        /// <summary>
        /// Unity does not serialize auto-properties, so this value is not stored in the asset and
        /// starts as null in each session.
        /// </summary>
        public string BootRequestUri { get; set; }

        #endregion

        #region Connection Settings

        [Header("Connection Settings")]
        
        [Tooltip("Time to live for cached 'network boot' state (in seconds).")]
        public float networkStatusCacheTimeout = 60 * 15;

        [Tooltip(
            "Maximum time we want to wait to the request to finish after" +
            " the connection is established (in seconds).\n\n" +
            "Used with BestHTTP backend, for UnityWebRequest this setting is ignored.")]
        public float timeout = 60;
        
        [Tooltip(
            "If set then if reading back the server's response fails," + 
            " the request will fail immediately without retrying it again.\n\n" +
            "Used with BestHTTP backend, for UnityWebRequest this setting is ignored.")]
        public bool disableRetry = true;
        
        #endregion
        
        #region Sync Settings

        [Header("Sync options")]
        
        [SerializeField]
        public float saveUploadJobStartupDelay = 0.1f;

        [SerializeField]
        public float saveGameUploadRate = 30.0f;

        [SerializeField]
        public float saveGameUploadRateAfterFailure = 10.0f;

        [SerializeField]
        [Tooltip(
            "Custom timeout for startup boot & login requests (in seconds). For other requests, default setting is used.\n\n" +
            "Used with BestHTTP backend, for UnityWebRequest this setting is ignored.")]
        public float startupLoginTimeout = 60;

        [SerializeField]
        [Tooltip(
            "Custom connection timeout for startup boot & login requests (in seconds). For other requests, default setting in NetworkCore is used.\n\n" +
            "Used with BestHTTP backend, for UnityWebRequest this setting is ignored.")]
        public float startupLoginConnectionTimeout = 20f;
        
        #endregion
    }
}
