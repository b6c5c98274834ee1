using System.Linq;
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.InstanceId;
using UnityEngine;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    public sealed class FirebasePlatform : IAnalyticsPlatform
    {
        private IAnalyticsPlatformController controller;

        public FirebasePlatform(IAnalyticsPlatformController controller)
        {
            this.controller = controller;

            controller.onSetCustomerId += OnSetCustomerId;
            controller.onProgressionEvent += OnProgressionEvent;
            controller.onGameEvent += OnGameEvent;
            controller.onMultiParameterGameEvent += OnMultiParameterGameEvent;
            controller.onSpendMoneyEvent += OnSpendMoneyEvent;
        }

        Task<bool> IAnalyticsPlatform.InitAsync()
        {
			var extVer = new GalraLio.Utils.ExtendedVersion(UnityEngine.Application.version);
			var curVer = extVer.ToNumeric();
			UnityEngine.Debug.Log($"Build numeric value is {curVer}");
			FirebaseAnalytics.SetUserProperty("NumericVersion", curVer.ToString());
			return Task.FromResult(true);
        }

#if UNITY_IOS || UNITY_ANDROID
        [System.Diagnostics.Conditional("UNITY_IOS")]
        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        private static void CheckInstanceId()
        {
            FirebaseInstanceId.DefaultInstance.GetTokenAsync().ContinueWith(task =>
            {
                if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted)
                {
                    Debug.Log(string.Format("Firebase Instance ID Token -> {0}", task.Result));
                }
            });
        }
#endif

        private void OnSetCustomerId(string id)
        {
            FirebaseAnalytics.SetUserId(id);
        }

        private void OnGameEvent(string eventName)
        {
            if (eventName == "SportClub_Unlock")
            {
                controller.LogEvent("FirebaseEvent", LogColors.fuchsia, $"Event name: {eventName}");
                FirebaseAnalytics.LogEvent(eventName);
            }
        }

        private void OnMultiParameterGameEvent(string eventName, GameEventParam[] parameters)
        {
            var firebaseEventName = eventName.Replace(" ", "_");

            if (eventName == "Watch VideoAd")
            {
                object source = parameters.FirstOrDefault(p => p.paramName == "Ad Source").value;

                FirebaseAnalytics.LogEvent(firebaseEventName, "placement", source?.ToString() ?? "<empty>");
            }
        }

        private void OnProgressionEvent(int level)
        {
            switch (level)
            {
                case 5:
                case 10:
                case 20:
                case 30:
                    var levelName = $"Level_{level}_reach";

                    controller.LogEvent("Firebase LevelUp", LogColors.fuchsia, $"Level: {levelName}");
                    FirebaseAnalytics.LogEvent(levelName);
                    break;
            }
 
            FirebaseAnalytics.LogEvent("LevelUp", "NewLevel", level.ToString());
        }

        void OnSpendMoneyEvent(string currency, int amount, MoneyInfo info)
        {
            FirebaseAnalytics.LogEvent("Spend_" + currency, "value", amount);
        }
    }
}
