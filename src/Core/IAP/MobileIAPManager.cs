/*
 * Supplies the receipt hooks for mobile stores. The debug-receipt hook accepts every receipt. With
 * a debug flag set, the raw receipt is dumped to persistent storage. Local validation runs a
 * validator created by a platform subclass. Online validation can first ask through a modal before
 * sending the server request. The file also holds the ProductInfo wrapper and two IValidator
 * implementations.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.View.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace GalraLio.MyGym.Core.IAP
{
	internal abstract class MobileInAppStore : IAPManager
	{
		[Inject] public IModalConfirmWindow ModalConfirmWindow { [UsedImplicitly] get; set; }

		#region Imp

		/// <summary>
		/// Always true and leaves the receipt unchanged, so ProcessPurchase never rejects a mobile
		/// purchase at this step.
		/// </summary>
		protected override bool TryUseDebugReceipt( ref string receipt )
		{
			return true;
		}

		protected override void DumpProductReceipt( Product product )
		{
			if (!CoreDebugHacks.iapDumpProductReceipt)
				return;

			// Any failure while writing the dump is swallowed, so it cannot interrupt purchase
			// processing.
			try
			{
				// Cuts the transaction id to at most 15 characters for the file name: a
				// 40-character id keeps its first 15, while a 10-character id stays whole.
				string tid = product.transactionID.Substring( 0, Math.Min( product.transactionID.Length, 15 ) );
				string recepitFile = Path.Combine( Application.persistentDataPath, $"Receipt_{StoreName}_{tid}.json" );
				using (StreamWriter writer = File.CreateText( recepitFile ))
					writer.Write( product.receipt );
			}
			catch
			{
			}
		}

		protected override bool ValidatePurchaseLocal( string receipt, string id )
		{
			try
			{
				// code below comes from:
				// Assets/Unity/Services/IAP/IAP/examples/ReceiptValidationSample/ReceiptValidation.cs
				IValidator validator = CreateLocalValidator();

				IPurchaseReceipt[] result = validator.Validate( receipt );

				// Only a non-empty result passes; a null or empty array counts as invalid.
				if (result != null && result.Length > 0)
				{
					Debug.Log( "Receipt is valid. Contents:" );
					foreach (IPurchaseReceipt productReceipt in result)
						Debug.Log( $"Product ID: {productReceipt.productID}, " + $"Purchase data: '{productReceipt.purchaseDate}', " +
						           $"Transaction ID: '{productReceipt.transactionID}'." );

					return true;
				}
			}
			catch (IAPSecurityException e)
			{
				// "Invalid receipt: PurchaseListener purchase data is not valid. "
				// + "Signature does not match the data."
				Debug.LogError( $"Cannot validate receipt for Product ID: {id}. Exception: {e}." );
			}
			catch (Exception e)
			{
				Debug.LogError( $"Got unexpected exception while trying to parse receipt for Product ID: {id}. Exception: {e}." );
			}

			// Reached on any exception or empty result, which ProcessPurchase treats as a
			// signature failure.
			return false;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage( "ReSharper", "ConditionIsAlwaysTrueOrFalse" )]
		protected override async Task ValidatePurchaseOnline( string receipt, string id, Product product )
		{
#pragma warning disable CS0162 // Unreachable code detected
			// Defaults to sending, so without the debug flag the request is always sent.
			bool sendVerificationRequest = true;
			// ReSharper disable once ConstantConditionalAccessQualifier
			if (CoreDebugHacks.iapConfirmReceiptValidation)
			{
				// A true answer sends the receipt; otherwise no request is made and the purchase
				// stays pending with the store.
				sendVerificationRequest = await ModalConfirmWindow.QueueModalConfirmMessageAsync( "Online Receipt validation Debug",
					$"Send receipt for product purchase " + $"'{product.definition.storeSpecificId}' for online validation " +
					"or leave product in pending state?",
					true,
					"Send",
					"Leave" );
			}

			if (sendVerificationRequest)
				await SendVerificationRequest( receipt, product );
#pragma warning restore CS0162 // Unreachable code detected
		}
		#endregion
		#region Functions should be provided by a concrete platforms

		/// <summary>
		/// Each platform supplies the validator that ValidatePurchaseLocal runs.
		/// </summary>
		protected abstract IValidator CreateLocalValidator();

		#endregion
	}

	/// <summary>
	/// Carries the store metadata that GetProductInfo returns.
	/// </summary>
	public struct ProductInfo
	{
		public ProductMetadata metaData;

		public ProductInfo( ProductMetadata metaData )
		{
			this.metaData = metaData;
		}
	}

	/// <summary>
	/// Uses to debug
	/// </summary>
	internal class TrueValidator : IValidator
	{
		public IPurchaseReceipt[] Validate( string receipt )
		{
			// Returns an empty array for any receipt.
			return new IPurchaseReceipt[] { };
		}
	}

	/// <summary>
	/// Uses because CrossPlatformValidator can not be overriden
	/// </summary>
	internal class CrossPlatformValidatorWrapper : IValidator
	{
		/// <summary>
		/// Lets a CrossPlatformValidator be returned from CreateLocalValidator through the
		/// IValidator interface.
		/// </summary>
		private readonly CrossPlatformValidator validator;

		public CrossPlatformValidatorWrapper( CrossPlatformValidator validator )
		{
			this.validator = validator;
		}

		public IPurchaseReceipt[] Validate( string receipt )
		{
			return validator.Validate( receipt );
		}
	}
}
