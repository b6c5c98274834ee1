/*
 * Fetches boot settings from a separate boot host without needing login or a prior boot, and folds
 * them into one GenericNetworkStatus. HandleResponse compares the server's forced version with the
 * app version and then checks the maintenance flag. A reply that ends OK or OutdatedVersion may be
 * cached for the configured number of seconds. BootData also picks the server address for this app
 * version, falling back to the "default" entry, and remembers that choice.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BestHTTP;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.Utils;
using UnityEngine;
using Version = System.Version;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class BootRequest : ApiRequest<GenericNetworkStatus, BootData>
    {
        /// <summary>
        /// Takes its timeouts from another request.
        /// </summary>
        public BootRequest(ApiRequest request)
        {
            ConnectionTimeout = request.ConnectionTimeout;
            Timeout = request.Timeout;
        }

        public BootRequest(float connectionTimeout, float timeout)
        {
            ConnectionTimeout = connectionTimeout;
            Timeout = timeout;
        }

        public override bool NeedBootRequest => false;
        public override bool NeedLogin => false;
        public override bool IsAllowedInReadOnly => true;
        public override HTTPMethods Method => HTTPMethods.Get;
        public override ContentType ContentType => ContentType.TextPlain;
        public override string Uri => Settings.BootRequestUri;
        /// <summary>
        /// These getter-only overrides are set in the constructors and never change afterwards.
        /// </summary>
        public override float ConnectionTimeout { get; }
        public override float Timeout { get; }

        protected override string ServerAddress => Settings.bootHost;

        public override CachingOptions Caching => new CachingOptions
        {
            Enabled = true,
            ExpirationSeconds = (int) Settings.networkStatusCacheTimeout,
            CanBeCached = () => Response != null && GenericStatus == GenericNetworkStatus.OK &&
                                (Status == GenericNetworkStatus.OK ||
                                 Status == GenericNetworkStatus.OutdatedVersion)
        };

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, GenericNetworkStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            // For this request a 404 means OutdatedVersion rather than a generic failure.
            statusHandlings[HttpStatusCode.NotFound] = GenericNetworkStatus.OutdatedVersion;
        }

        protected override void HandleResponse()
        {
            if (Status != GenericNetworkStatus.OK)
            {
                // On any non-OK status, Status is replaced by the transport-level GenericStatus
                // and the version check is skipped.
                Status = GenericStatus;
                return;
            }

            if (Result == null)
            {
                Status = GenericNetworkStatus.InvalidResponse;
                return;
            }

            var appVersion = new ExtendedVersion(Application.version).ToVersion();
            // The Version constructor throws if force_update_to is missing or malformed.
            var forcedVersion = new Version(Result.ForcedVersion);

            // A forced version strictly above the app version wins over maintenance; for example,
            // forced 1.3.0 against app 1.2.5 gives OutdatedVersion, while equal versions fall
            // through to the maintenance flag.
            if (forcedVersion > appVersion)
                Status = GenericNetworkStatus.OutdatedVersion;
            else if (Result.maintenance)
                Status = GenericNetworkStatus.ServerMaintenance;
            else
                Status = GenericNetworkStatus.OK;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class BootData
    {
        private string chosenServer;

        [JsonProperty("force_update_to")]
        public string ForcedVersion { get; private set; }

        [JsonProperty("servers")]
        public IDictionary<string, string> Servers { get; private set; }

        [JsonProperty("message")]
        public string maintenanceMessage = string.Empty;

        /// <summary>
        /// Defaults to true, so a reply without "maintenance" is treated as maintenance.
        /// </summary>
        [JsonProperty("maintenance")]
        public bool maintenance = true;

        public string ServerAddress
        {
            get
            {
                if (chosenServer != null)
                    return chosenServer;

                // Tries an exact Application.version key first and otherwise uses "default"; if
                // neither key exists, the dictionary indexer throws KeyNotFoundException.
                chosenServer = !Servers.ContainsKey(Application.version)
                    ? Servers["default"]
                    : Servers[Application.version];

                return chosenServer;
            }
        }
    }
}
