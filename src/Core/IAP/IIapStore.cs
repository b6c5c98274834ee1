using JetBrains.Annotations;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Core.IAP
{
	/// <summary>
	/// The platform's in-app store (IAPManager): products, purchases and the processor that grants
	/// what was bought.
	/// </summary>
	public interface IIapStore
	{
		bool IsInitialized { get; }

		/// <summary>Set while the shop logic is alive; results that arrive without one wait for it.</summary>
		IPurchaseProcessor PurchaseProcessor { get; set; }

		void Init();

		void SetFakeStoreUiMode(FakeStoreUIMode fakeStoreUiMode = FakeStoreUIMode.Default);

		/// <summary>False when the store is not initialized; the outcome arrives later.</summary>
		bool InitiatePurchaseRequest(string iapProductId, [CanBeNull] string payload = null);

		bool GetProductInfo(string iapProductId, out ProductInfo productInfo);
	}
}
