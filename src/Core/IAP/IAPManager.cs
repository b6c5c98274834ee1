/*
 * Wraps Unity IAP startup and purchase handling in an abstract base, and platform subclasses
 * supply the receipt hooks. Init builds the purchasing configuration from the default product
 * catalog and registers this object with UnityPurchasing as the store listener. The listener
 * callbacks then set initState and raise both the InitializeComplete event and the injected
 * signal. A completed purchase goes through the debug-receipt hook, then local validation, then
 * online validation, which ends in the server verification request. Results go to
 * PurchaseProcessor when it is set; otherwise they are queued in delayedPurchases and replayed by
 * the polling loop that PostConstruct starts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.Core.IAP
{
	public abstract class IAPManager : IStoreListener, IIapStore
	{
		/// <summary>
		/// Receives verified purchases; while it is null, both successes and failures are queued
		/// instead of delivered.
		/// </summary>
		public IPurchaseProcessor PurchaseProcessor { [UsedImplicitly] get; set; }

		public bool IsInitialized
		{
			get { return initState == InitState.Initialized; }
		}

		public bool CompletedInit
		{
			// True once startup has ended either way, so callers waiting on it can stop even after
			// a failure.
			get { return initState == InitState.Initialized || initState == InitState.Failed; }
		}

		public event Action<bool> InitializeComplete;

		/// <summary>
		/// Passed to the purchase processor with each purchase; Init refuses to start if an
		/// override returns null.
		/// </summary>
		protected virtual string StoreName
		{
			get { return "Unknown"; }
		}

		private IStoreController controller;
		/// <summary>
		/// Starts as Uninitialized, the enum default; Init moves it to Pending, and the listener
		/// callbacks move it to Initialized or Failed.
		/// </summary>
		private InitState initState;
		/// <summary>
		/// Kept only so InitiatePurchaseRequest can report why it refused.
		/// </summary>
		private InitializationFailureReason initializationFailureReason;
		/// <summary>
		/// Loaded in AddProductsTo and null until Init reaches that step, so every catalog lookup
		/// fails before then.
		/// </summary>
		private ProductCatalog catalog;

		/// <summary>
		/// Results that arrived before PurchaseProcessor was set, replayed by Update in arrival
		/// order.
		/// </summary>
		private readonly List<DelayedPurchaseInfo> delayedPurchases = new List<DelayedPurchaseInfo>( 4 );

		[Inject] public IServerApi ServerApi { [UsedImplicitly] get; set; }
		[Inject] public DebugSettings DebugSettings { [UsedImplicitly] get; set; }
		[Inject] public Strange.Signals.PurchaseFailed PurchaseFailed { [UsedImplicitly] get; set; }
		[Inject] public Strange.Signals.IapStoreInitComplete IapStoreInitComplete { [UsedImplicitly] get; set; }

		[PostConstruct]
		public void PostConstruct()
		{
			// Starts the polling loop as soon as injection completes; the call returns to the
			// caller at its first await.
			Update();
		}

		public void Init()
		{
			// Only the first call proceeds; after a failure the state stays Failed, so Init never
			// retries.
			if (initState != InitState.Uninitialized)
				return;
			if (StoreName == null)
			{
				Debug.LogWarningFormat( "Unsupported Platform of Store: {0}", Application.platform );
				return;
			}

			StandardPurchasingModule module = StandardPurchasingModule.Instance();

			module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

			ConfigurationBuilder builder = ConfigurationBuilder.Instance( module );

			// A false result leaves the state Uninitialized, so a later Init call can try again.
			bool hasConfig = TryConfigurePlatformSpecific( builder );

			if (!hasConfig)
				return;

			AddProductsTo( builder );

			// Set before Initialize so that a repeated Init call made while the store starts up
			// returns early.
			initState = InitState.Pending;
			Debug.Log("IAP going to initialize...");
			UnityPurchasing.Initialize( this, builder );
		}

		/// <summary>
		/// Init sets StandardUser on the module, so a mode chosen here before Init is replaced when
		/// Init runs.
		/// </summary>
		public void SetFakeStoreUiMode( FakeStoreUIMode fakeStoreUiMode = FakeStoreUIMode.Default )
		{
			StandardPurchasingModule module = StandardPurchasingModule.Instance();
			module.useFakeStoreUIMode = fakeStoreUiMode;
		}

		private void AddProductsTo( ConfigurationBuilder builder )
		{
			// The catalog is kept so GetProductInfo can check ids against it later.
			catalog = ProductCatalog.LoadDefaultCatalog();

			IAPConfigurationHelper.PopulateConfigurationBuilder( ref builder, catalog );
		}

		/// <summary>
		/// Subclass hook for store-specific builder setup; returning false stops Init before any
		/// products are added.
		/// </summary>
		protected virtual bool TryConfigurePlatformSpecific( ConfigurationBuilder builder )
		{
			return true;
		}

		/// <summary>
		/// Polls every 100 ms while the application is playing. The queue is flushed only once the
		/// store is initialized and a processor exists. It is copied and cleared first, so entries
		/// added while the processor is awaited wait for the next pass instead of changing the list
		/// being walked.
		/// </summary>
		public async void Update()
		{
			while (Application.isPlaying)
			{
				if (initState == InitState.Initialized && delayedPurchases.Count > 0 && PurchaseProcessor != null)
				{
					DelayedPurchaseInfo[] tempBufferDelayedPurchases = delayedPurchases.ToArray();
					delayedPurchases.Clear();
					foreach (DelayedPurchaseInfo delayed in tempBufferDelayedPurchases)
						if (DebugSettings.Data.SimulatePurchaseResponse)
						{
							// With the debug simulation on, every queued entry, successes
							// included, is reported as a failure with the configured reason.
							PurchaseFailed.Dispatch( delayed.product, DebugSettings.Data.ReasonToSimulate );
						}
						else if (delayed.success)
						{
							// The purchase is confirmed to the store only when the processor
							// returns true; otherwise it stays pending there.
							bool result = await PurchaseProcessor.ProcessInAppPurchase( delayed.product, StoreName );
							if (result)
								controller.ConfirmPendingPurchase( delayed.product );
						}
						else
						{
							PurchaseFailed.Dispatch( delayed.product, delayed.failureReason );
						}
				}

				await Task.Delay( 100 );
			}
		}

		public bool InitiatePurchaseRequest( string iapProductId, [CanBeNull] string payload = null )
		{
			// Purchases are refused until OnInitialized has stored the controller.
			if (!IsInitialized)
			{
				Debug.LogError( $"Wrong initialization state {initState} " + $"({initializationFailureReason})." );
				return false;
			}

			// A null payload is sent as an empty string.
			controller.InitiatePurchase( iapProductId, payload ?? string.Empty );
			return true;
		}

		public bool GetProductInfo( string iapProductId, out ProductInfo productInfo )
		{
			// All three checks must pass: the id is in the loaded catalog, the store is
			// initialized, and a controller exists. The controller must also know the product; any
			// miss falls through to the error log.
			if (TryGetValueFromCatalog( iapProductId, out ProductCatalogItem _ ) && initState == InitState.Initialized && controller != null)
			{
				Product info = controller.products.WithID( iapProductId );
				if (info != null)
				{
					productInfo = new ProductInfo( info.metadata );
					return true;
				}
			}

			Debug.LogErrorFormat( "IAP with Product ID '{0}' not found.", iapProductId );
			// ProductInfo is a struct, so on failure callers get one whose metadata is null.
			productInfo = default;
			return false;
		}

		private bool TryGetValueFromCatalog( string iapProductId, out ProductCatalogItem iapEntry )
		{
			iapEntry = null;
			if (catalog == null)
				return false;

			// The first entry whose id matches by ordinal string equality is returned.
			foreach (ProductCatalogItem catalogItem in catalog.allProducts.NotNullOnly())
				if (catalogItem.id == iapProductId)
				{
					iapEntry = catalogItem;
					return true;
				}

			return false;
		}

		public virtual void OnInitialized( IStoreController controller, IExtensionProvider extensions )
		{
			// The controller is stored before the state changes, so handlers of the events below
			// can start purchases right away.
			this.controller = controller;
			initState = InitState.Initialized;
			Debug.Log("IAP Initialized.");
			InitializeComplete?.Invoke( true );
			IapStoreInitComplete.Dispatch( true );
		}

		void IStoreListener.OnInitializeFailed( InitializationFailureReason error )
		{
			// Failed is final, and Init will not run again after it.
			initState = InitState.Failed;
			initializationFailureReason = error;
			Debug.LogWarningFormat( "Failed to initialize: {0}.", error );
			InitializeComplete?.Invoke( false );
			IapStoreInitComplete.Dispatch( false );
		}

		void IStoreListener.OnPurchaseFailed( Product product, PurchaseFailureReason failureReason )
		{
			// User cancellations are logged at info level and other reasons as warnings; both are
			// forwarded the same way.
			if (failureReason == PurchaseFailureReason.UserCancelled)
				Debug.Log( $"Purchase failed. Product id: {product.definition.id}, " + $"Failure reason: {failureReason}." );
			else
				Debug.LogWarning( $"Purchase failed. Product id: {product.definition.id}, " + $"Failure reason: {failureReason}." );

			DispatchOrDelayPurchaseFailure( product, failureReason );
		}

		PurchaseProcessingResult IStoreListener.ProcessPurchase( PurchaseEventArgs eventArgs )
		{
			Debug.LogFormat( $"Purchase completed. Product id: {eventArgs.purchasedProduct.definition.id}." );
			Product product = eventArgs.purchasedProduct;
			DumpProductReceipt( product );

			string receipt = product.receipt;
			string productDbId = product.definition.id;
			// The hook may replace the receipt. A false result rejects the purchase with
			// SignatureInvalid, dispatched directly rather than queued, and completes it.
			bool isAlwaysSuccess = TryUseDebugReceipt( ref receipt );
			if (!isAlwaysSuccess)
			{
				PurchaseFailed.Dispatch( product, PurchaseFailureReason.SignatureInvalid );
				return PurchaseProcessingResult.Complete;
			}

			bool isValid = ValidatePurchaseLocal( receipt, productDbId );
			if (!isValid)
			{
				Debug.LogError( $"Can't perform local validation of In-App purchase " + $"for product id: '{product.definition.storeSpecificId}'." );
				DispatchOrDelayPurchaseFailure( product, PurchaseFailureReason.SignatureInvalid );
				// Complete tells the store the transaction is finished, so a receipt that fails
				// local checks is not delivered again.
				return PurchaseProcessingResult.Complete;
			}

			// Started without awaiting it; its later outcome confirms the purchase through
			// ConfirmPendingPurchase, which is why Pending is returned here.
			ValidatePurchaseOnline( receipt, productDbId, product );

			return PurchaseProcessingResult.Pending;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage( "ReSharper", "SwitchStatementMissingSomeCases" )]
		protected async Task SendVerificationRequest( string receipt, Product product )
		{
			// OK hands the product to the processor, and VerificationFailed reports a signature
			// failure. Any other status only logs, leaving the purchase pending with the store.
			PurchaseVerificationStatus status = await ServerApi.PurchaseVerificationAsync( receipt );
			switch (status)
			{
				case PurchaseVerificationStatus.OK:
					await DispatchOrDelayPurchaseSuccess( product );
					break;
				case PurchaseVerificationStatus.VerificationFailed:
					Debug.LogWarningFormat( "Online purchase verification failed, purchase will be left in 'pending' state. "
						+ "Product id: {0}.", product.definition.id );
					DispatchOrDelayPurchaseFailure( product, PurchaseFailureReason.SignatureInvalid );
					break;
				default:
					Debug.LogWarningFormat( "Cannot perform online purchase verification, purchase will be left in 'pending' state. "
						+ "Product id: {0}, Result: {1}.", product.definition.id, status );
					break;
			}
		}

		private void DispatchOrDelayPurchaseFailure( Product product, PurchaseFailureReason failureReason )
		{
			// no purchase processor yet - delay purchase failed notification
			if (PurchaseProcessor != null)
				PurchaseFailed.Dispatch( product, failureReason );
			else
				AddDelayedPurchase( product, failureReason );
		}

		/// <summary>
		/// These overloads let subclasses queue results directly, with no processor check.
		/// </summary>
		protected void AddDelayedPurchase( Product product, PurchaseFailureReason failureReason )
		{
			delayedPurchases.Add( new DelayedPurchaseInfo( product, false, failureReason ) );
		}

		protected void AddDelayedPurchase( Product product )
		{
			delayedPurchases.Add( new DelayedPurchaseInfo( product, true ) );
		}

		private async Task DispatchOrDelayPurchaseSuccess( Product product )
		{
			// no purchase processor yet - delay purchase success notification
			if (PurchaseProcessor == null)
				delayedPurchases.Add( new DelayedPurchaseInfo( product, true ) );
			else
			{
				bool result = await PurchaseProcessor.ProcessInAppPurchase( product, StoreName );
				if (result)
					controller.ConfirmPendingPurchase( product );
			}
		}

		private enum InitState
		{
			Uninitialized,
			Pending,
			Initialized,
			Failed
		}

		/// <summary>
		/// One queued result; failureReason matters only when success is false, and the success
		/// overload leaves it as Unknown.
		/// </summary>
		private readonly struct DelayedPurchaseInfo
		{
			public readonly Product product;
			public readonly bool success;
			public readonly PurchaseFailureReason failureReason;

			public DelayedPurchaseInfo( Product product,
			                            bool success,
			                            PurchaseFailureReason failureReason = PurchaseFailureReason.Unknown )
			{
				this.product = product;
				this.success = success;
				this.failureReason = failureReason;
			}
		}

		#region Functions should be provided by a concrete wrappers

		protected abstract bool TryUseDebugReceipt( ref string receipt );
		protected abstract void DumpProductReceipt( Product product );
		protected abstract Task ValidatePurchaseOnline( string receipt, string id, Product product );
		protected abstract bool ValidatePurchaseLocal( string receipt, string id );

		#endregion
	}
}
