/*
 * Sends controller analytics callbacks to the devtodev SDK. The constructor starts the SDK,
 * registering the push notification callbacks first, and then attaches handlers for business,
 * progression, game, typed-parameter, currency and tutorial events. Each game event variant builds
 * a CustomEventParams from its parameters and sends it as a custom event under the given name.
 * Currency flows are reported as accruals and item purchases, labelled with a source or sink tag
 * built from the currency name. InitAsync reports whether initialization completed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DevToDev;
using UnityEngine;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
	public sealed class DevtodevPlatform : IAnalyticsPlatform
	{
		/// <summary>
		/// Guards Initialize so the SDK and the push callbacks are set up only once per instance.
		/// </summary>
		private bool initialized;

		public DevtodevPlatform(IAnalyticsPlatformController controller)
		{
			Initialize();

			controller.onBusinessEvent += OnBusinessEvent;
			controller.onProgressionEvent += OnProgressionEvent;
			controller.onGameEvent += OnGameEvent;
			controller.onDoubleParameterGameEvent += OnDoubleParameterGameEvent;
			controller.onIntParameterGameEvent += OnIntParameterGameEvent;
			controller.onLongParameterGameEvent += OnLongParameterGameEvent;
			controller.onStringParameterGameEvent += OnStringParameterGameEvent;
			controller.onMultiParameterGameEvent += OnMultiParameterGameEvent;
			controller.onSpendMoneyEvent += OnSpendMoneyEvent;
			controller.onAddMoneyEvent += OnAddMoneyEvent;
			controller.onTutorialStepEvent += OnTutorialStepEvent;
			controller.onTutorialStartEvent += OnTutorialStartEvent;
			controller.onTutorialFinishEvent += OnTutorialFinishEvent;
		}

		private void OnSetCustomerId(string id)
		{
			DevToDev.Analytics.UserId = id;
		}

		private void OnBusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType, string receiptInApp, string transactionId)
		{
			// The decimal amount is narrowed to float, and only the item id is passed, not the
			// item type.
			DevToDev.Analytics.RealPayment(transactionId, (float)amount, info.itemId, currency);
		}

		private void OnProgressionEvent(int level)
		{
			// Level-ups are reported twice: once through the SDK's built-in level call and once as
			// a custom LevelUp event whose NewLevel parameter holds the same number.
			DevToDev.Analytics.LevelUp(level);

			var progression = new CustomEventParams();
			progression.AddParam("NewLevel", level);
			DevToDev.Analytics.CustomEvent("LevelUp", progression);
		}

		private void OnGameEvent(string eventName)
		{
			DevToDev.Analytics.CustomEvent(eventName);
		}

		private void OnDoubleParameterGameEvent(string eventName, string paramName, double value)
		{
			var customEventParams = new CustomEventParams();
			customEventParams.AddParam(paramName, value);
			
			DevToDev.Analytics.CustomEvent(eventName, customEventParams);
		}

        private void OnIntParameterGameEvent(string eventName, string paramName, int value)
        {
            var customEventParams = new CustomEventParams ();
            customEventParams.AddParam (paramName, value);

            DevToDev.Analytics.CustomEvent (eventName, customEventParams);
        }

        private void OnLongParameterGameEvent(string eventName, string paramName, long value)
        {
            var customEventParams = new CustomEventParams();
            customEventParams.AddParam(paramName, value);

            DevToDev.Analytics.CustomEvent(eventName, customEventParams);
        }

        private void OnStringParameterGameEvent(string eventName, string paramName, string value)
        {
            var customEventParams = new CustomEventParams();
            customEventParams.AddParam(paramName, value);

            DevToDev.Analytics.CustomEvent(eventName, customEventParams);
        }

        private void OnMultiParameterGameEvent(string eventName, params GameEventParam[] parameters)
        {
			var customEventParams = new CustomEventParams();

			// Each boxed value goes through the AddParam overload for its width. Float and double
			// are sent as double, integer types up to 32 bits as int, and long and ulong as long.
			// Anything else, such as a string, bool or enum, is sent as its ToString text. For
			// example, an int 3 is sent as int 3 and a float 2.5f as double 2.5.
			foreach (var parameter in parameters)
			{
				if (parameter.value is float || parameter.value is double)
				{
					customEventParams.AddParam(parameter.paramName, System.Convert.ToDouble(parameter.value));
				}
				else if (parameter.value is int ||  
				         parameter.value is uint ||
				         parameter.value is sbyte ||
						 parameter.value is byte ||
                         parameter.value is short ||
				         parameter.value is ushort)
				{
					// A uint above int.MaxValue makes Convert.ToInt32 throw OverflowException; a
					// ulong above long.MaxValue does the same with Convert.ToInt64 below.
					customEventParams.AddParam(parameter.paramName, System.Convert.ToInt32(parameter.value));
				}
				else if (parameter.value is long || parameter.value is ulong)
				{
					customEventParams.AddParam(parameter.paramName, System.Convert.ToInt64(parameter.value));
				}
				else
				{
					customEventParams.AddParam(parameter.paramName, parameter.value.ToString());
				}
			}
            
            DevToDev.Analytics.CustomEvent(eventName, customEventParams);
        }

		private void OnSpendMoneyEvent(string currency, int amount, MoneyInfo info)
		{
			// Spending is logged as a purchase of one item priced at amount, tagged with a sink
			// label; for example, currency Coins gives Coins_Sink.
			DevToDev.Analytics.InAppPurchase(info.itemType, info.itemId, 1, amount, $"{currency}_Sink");
		}

		private void OnAddMoneyEvent(string currency, int amount, MoneyInfo info, bool isInApp)
        {
			// The same source label, for example Coins_Source, tags both the accrual and the item
			// record that follows. The accrual is marked Purchased when isInApp is true and Earned
			// otherwise.
			var source = $"{currency}_Source";
			DevToDev.Analytics.CurrencyAccrual(amount, source, isInApp ? AccrualType.Purchased : AccrualType.Earned);
			DevToDev.Analytics.InAppPurchase(info.itemType, info.itemId, 1, amount, source);
        }

		private void OnTutorialStepEvent(int step)
		{
			DevToDev.Analytics.Tutorial(step);
		}

		private void OnTutorialStartEvent()
		{
			DevToDev.Analytics.Tutorial(TutorialState.Start);
		}

		private void OnTutorialFinishEvent()
		{
			DevToDev.Analytics.Tutorial(TutorialState.Finish);
		}

		private void Initialize()
		{
			if (initialized)
			{
				return;
			}
			
			Debug.LogFormat($"[DevToDev] Initializing DevToDev {DevToDev.Analytics.SDKVersion} ...");

			// The push callbacks are assigned before the SDK is initialized; all four of them only
			// write log lines.
			PushManager.PushReceived = OnPushReceived;
			PushManager.PushOpened = OnPushOpened;
			PushManager.PushTokenFailed = OnPushTokenFailed;
			PushManager.PushTokenReceived = OnPushTokenReceived;
			
			PushManager.PushNotificationsEnabled = true;
			
			DevToDev.Analytics.Initialize("YOUR_DEVTODEV_APP_ID", "YOUR_DEVTODEV_SECRET");

			initialized = true;

			Debug.Log("[DevToDev] DevToDev initialized.");
		}

		private void OnPushTokenReceived(string pushToken)
		{
			Debug.Log("[DevToDev] Push token received...");
		}

		private void OnPushTokenFailed(string error)
		{
			Debug.LogError($"[DevToDev] Push toke failed: '{error}'.");
		}

		private void OnPushOpened(PushMessage pushMessage, ActionButton actionButton)
		{
			Debug.Log($"[DevToDev] Push opened. Action type: {pushMessage.ActionType}', Action string: '{pushMessage.ActionString}'.");
		}

		private void OnPushReceived(IDictionary<string, string> pushAdditionalData)
		{
			Debug.Log("[DevToDev] Push received.");
		}


		Task<bool> IAnalyticsPlatform.InitAsync()
		{
			// Returns the flag set by the constructor's Initialize call, which is true once that
			// call has run.
			return Task.FromResult(initialized);
		}
	}
}
