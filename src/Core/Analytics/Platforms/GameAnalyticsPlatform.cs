/*
 * Sends in-app purchases to the GameAnalytics SDK as Google Play business events. InitAsync starts
 * the SDK with the game key and secret from the injected KeysProvider, so the provider must be
 * injected before InitAsync runs. The constructor only attaches the business event handler.
 */
using System.Threading.Tasks;
using GameAnalyticsSDK;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.PlatformSpecific;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
	public sealed class GameAnalyticsPlatform : IAnalyticsPlatform
	{
		[Inject] public IGameAnalyticsKeysProvider KeysProvider { get; set; }

		/// <summary>
		/// Shape of the receipt JSON; its Payload field holds a second JSON string, which
		/// PayloadData describes.
		/// </summary>
		private class PurchaseReceipt
		{
			public string Store = string.Empty;
			public string TransactionID = string.Empty;
			public string Payload = string.Empty;
		}

		private class PayloadData
		{
			public string json = string.Empty;
			public string signature = string.Empty;
		}

		public GameAnalyticsPlatform(IAnalyticsPlatformController controller)
		{
			controller.onBusinessEvent += OnBusinessEvent;
		}


		Task<bool> IAnalyticsPlatform.InitAsync()
		{
			GameAnalytics.Initialize(KeysProvider.GameAnalyticsGameKey, KeysProvider.GameAnalyticsGameSecret);
			return Task.FromResult(true);
		}

		private void OnBusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType, string receiptInApp, string transactionId)
		{
			var signature = string.Empty;
			var dataSignature = string.Empty;

			// Receipt fields default to empty strings, so the SDK gets empty values when there is
			// no receipt or the payload lacks them. The payload's json text is passed as the first
			// receipt argument and its signature as the second.
			if (receiptInApp != null)
			{
				var receipt = JsonConvert.DeserializeObject<PurchaseReceipt>(receiptInApp);
				if (receipt.Payload != null)
				{
					var payloadData = JsonConvert.DeserializeObject<PayloadData>(receipt.Payload);
					if (payloadData.json != null)
					{
						signature = payloadData.json;
					}
					if (payloadData.signature != null)
				   {
						dataSignature = payloadData.signature;
					}
				}
			}

			// The amount is converted to cents by multiplying by 100 and truncating toward zero;
			// for example 4.99m becomes 499 and 0.015m becomes 1.
			GameAnalytics.NewBusinessEventGooglePlay(currency, (int) (amount * 100), info.itemType, info.itemId,
				cartType, signature, dataSignature);
		}

		private void OnProgressionEvent(int newLevel)
		{
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, $"Level {newLevel}");
		}

		private void OnGameEvent(string eventName)
		{
			GameAnalytics.NewDesignEvent(eventName);
		}

		private void OnDoubleParameterGameEvent(string eventName, string paramName, double value)
		{
			GameAnalytics.NewDesignEvent(eventName, (float)value);
		}
		private void OnIntParameterGameEvent(string eventName, string paramName, int value)
		{
			GameAnalytics.NewDesignEvent(eventName, value);
		}

		private void OnLongParameterGameEvent(string eventName, string paramName, long value)
		{
			GameAnalytics.NewDesignEvent(eventName, value);
		}

		private void OnSpendMoneyEvent(string currency, int amount, MoneyInfo info)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, currency, amount, info.itemType, info.itemId);
		}

		private void OnAddMoneyEvent(string currency, int amount, MoneyInfo info, bool isInApp)
		{
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, currency, amount, info.itemType, info.itemId);
		}
	}
}
