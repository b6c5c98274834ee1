/*
 * Forwards a subset of controller analytics callbacks to the AppsFlyer SDK. The constructor
 * configures and starts the SDK before it attaches handlers, so each tracked event goes to an SDK
 * that is already set up, and InitAsync returns success at once. Purchases, level-ups and tutorial
 * completion map to AppsFlyer's standard events. Generic game events are filtered by name, and
 * only a few of them are tracked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    public sealed class AppsFlyerPlatform : IAnalyticsPlatform
    {
        /// <summary>
        /// Shared empty value map for events that carry no values. It is passed to the SDK on each
        /// such call, and this class never adds to it.
        /// </summary>
        private static readonly Dictionary<string, string> dummyParams = new Dictionary<string, string>();

        private static readonly string k = "YOUR_APPSFLYER_DEV_KEY";
        private static readonly string appId = "YOUR_APP_ID";
        private static readonly string gcmN = "YOUR_GCM_PROJECT_NUMBER";

        public AppsFlyerPlatform(IAnalyticsPlatformController controller)
        {
            Initialize(controller);

            controller.onSetCustomerId += OnSetCustomerId;
            controller.onBusinessEvent += OnBusinessEvent;
            controller.onProgressionEvent += OnProgressionEvent;
            controller.onGameEvent += OnGameEvent;
            controller.onMultiParameterGameEvent += OnMultiParameterGameEvent;
            controller.onTutorialFinishEvent += OnTutorialFinishEvent;
        }

        private void OnSetCustomerId(string id)
        {
            AppsFlyer.setCustomerUserID(id);
        }

        private void OnBusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType, string receiptInApp, string transactionId)
        {
            // Revenue is formatted with the invariant culture, so the decimal separator is a dot
            // whatever the device locale; for example 4.99m becomes "4.99". The quantity is fixed
            // at one, and cartType and receiptInApp are not used.
            var eventValues = new Dictionary<string, string>(8)
            {
                { "af_currency", currency },
                { "af_revenue", amount.ToString(CultureInfo.InvariantCulture) },
                { "af_quantity", "1" },
                { "af_content_type", info.itemType },
                { "af_content_id", info.itemId },
                { "af_receipt_id", transactionId }
            };

            AppsFlyer.setCurrencyCode(currency);

            AppsFlyer.trackRichEvent("af_purchase", eventValues);
        }

        private void OnGameEvent(string eventName)
        {
            if (eventName == "RateUS")
            {
                AppsFlyer.trackRichEvent("af_rate", dummyParams);
            }
        }

        private void OnMultiParameterGameEvent(string eventName, params GameEventParam[] parameters)
        {
            if (eventName == "Watch VideoAd")
            {
                // FirstOrDefault on a struct array returns a default GameEventParam when there is
                // no "Ad Source" entry. Its value is then null, and the event is tracked without a
                // placement instead of throwing.
                object source = parameters.FirstOrDefault(p => p.paramName == "Ad Source").value;

                if (source != null)
                    AppsFlyer.trackRichEvent("video_ad_watched", new Dictionary<string, string> { { "placement", source.ToString() } });
                else
                    AppsFlyer.trackRichEvent("video_ad_watched", dummyParams);
            }
        }

        private void OnProgressionEvent(int level)
        {
            var values = new Dictionary<string, string>
            {
                { "af_level", level.ToString() }
            };

            AppsFlyer.trackRichEvent("af_level_achieved", values);
            // D2 pads the level to two digits, so level 7 produces level_achieved_07 and level 12
            // produces level_achieved_12.
            AppsFlyer.trackRichEvent($"level_achieved_{level:D2}", dummyParams);
        }

        private void OnTutorialFinishEvent()
        {
            var values = new Dictionary<string, string>
            {
                { "af_success", "true" }
            };

            AppsFlyer.trackRichEvent("af_tutorial_completion", values);
        }

        private void Initialize(IAnalyticsPlatformController controller)
        {
            AppsFlyer.setAppsFlyerKey(k);
            AppsFlyer.setAppID(appId);
            AppsFlyer.setGCMProjectNumber(gcmN);
            AppsFlyer.init(k);
        }


        Task<bool> IAnalyticsPlatform.InitAsync()
        {
            return Task.FromResult(true);
        }
    }
}
