/*
 * Reports a few controller callbacks to the Facebook SDK as its standard app events. InitAsync
 * starts the SDK only when it is not already initialized. Its task completes from the FB.Init
 * callback, with true after activating the app or false after logging a warning. Each subscribed
 * handler checks FB.IsInitialized first, so events raised before the SDK is up are dropped, not
 * queued.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Facebook.Unity;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    public sealed class FacebookAnalyticsPlatform : IAnalyticsPlatform
    {
        private IAnalyticsPlatformController controller;

        public FacebookAnalyticsPlatform(IAnalyticsPlatformController controller)
        {
            this.controller = controller;
            this.controller.onProgressionEvent += OnProgressionEvent;
            this.controller.onMultiParameterGameEvent += OnMultiParameterGameEvent;
            this.controller.onTutorialFinishEvent += OnTutorialFinishEvent;
            this.controller.onSpendMoneyEvent += OnSpendMoneyEvent;
        }
 
        Task<bool> IAnalyticsPlatform.InitAsync()
        {
			// Returns a completed task when the SDK already reports itself initialized, so FB.Init
			// is not called again.
			if (FB.IsInitialized)
			{
				return Task.FromResult(true);
			}
			
            // A TaskCompletionSource connects the callback-based FB.Init to the Task that the
            // interface returns.
            var tcs = new TaskCompletionSource<bool>();

            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                    tcs.SetResult(true);
                } 
                else
                {
                    Debug.LogWarning("FacebookAnalyticsPlatform: Failed to initialize Facebook.");
                    tcs.SetResult(false);
                }
            });

            return tcs.Task;
        }

        private void OnBusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType, string receiptInApp, string transactionId)
        {
            if (FB.IsInitialized)
            {
                var floatA = (float)amount;

                controller.LogEvent("Facebook LogPurchase", LogColors.fuchsia,
                    $"currency: {currency}, amount: {floatA}, money info: {info}");

                FB.LogPurchase(floatA, currency, new Dictionary<string, object> { { info.itemType, info.itemId } });
            }
        }

        private static void OnProgressionEvent(int newLevel)
        {
            if (FB.IsInitialized)
            {
                // The new level is sent under fb_level, with no value to sum.
                FB.LogAppEvent("fb_mobile_level_achieved", null, new Dictionary<string, object> { { "fb_level", newLevel } });
            }
        }

        private static void OnMultiParameterGameEvent(string eventName, params GameEventParam[] parameters)
        {
            if (FB.IsInitialized)
            {
                if (eventName == "Achievement Completed")
                {
                    // The id is checked first because FirstOrDefault on the struct array would
                    // otherwise return a default parameter whose value is null.
                    if (parameters.Any(p => p.paramName == "Achievement id"))
                    {
                        FB.LogAppEvent("fb_mobile_achievement_unlocked", null, new Dictionary<string, object>
                        {
                            {"fb_description", parameters.FirstOrDefault(p => p.paramName == "Achievement id").value}
                        });
                    }
                }
            }
        }

        private static void OnTutorialFinishEvent()
        {
            if (FB.IsInitialized)
            {
                FB.LogAppEvent("fb_mobile_tutorial_completion");
            }
        }

        private static void OnSpendMoneyEvent(string currency, int amount, MoneyInfo info)
        {
            if (FB.IsInitialized)
            {
                // Only spending in the FitBucks currency is logged, as credits spent with the
                // amount as the event value; other currencies are ignored.
                if (currency == "FitBucks")
                {
                    FB.LogAppEvent("fb_mobile_spent_credits", amount);
                }
            }
        }
    }
}
