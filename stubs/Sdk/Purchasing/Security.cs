// Stands in for Unity IAP's local receipt validation (UnityEngine.Purchasing.Security).
// It accepts only a receipt that this run's stand-in store issued for a paid test purchase
// (see TestStore); any other receipt throws IAPSecurityException. No signature check is rebuilt.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored; Unity IAP's validator uses them to check Google and
        /// Apple signatures.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Only the base IAPSecurityException is thrown here; Unity IAP throws more specific
        /// subclasses of it, such as one for an invalid signature.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
            {
                throw new IAPSecurityException("Empty receipt.");
            }

            try
            {
                JObject receipt = JObject.Parse(unityIAPReceipt);
                string transactionId = (string)receipt["TransactionID"];
                if (!TestStore.IsIssued(transactionId, unityIAPReceipt))
                {
                    throw new IAPSecurityException("Receipt was not issued by this store.");
                }

                JObject purchase = JObject.Parse((string)JObject.Parse((string)receipt["Payload"])["json"]);
                var result = new TestStoreReceipt(
                    (string)purchase["productId"],
                    DateTimeOffset.FromUnixTimeMilliseconds((long)purchase["purchaseTime"]).UtcDateTime,
                    transactionId);
                return new IPurchaseReceipt[] { result };
            }
            catch (JsonException e)
            {
                throw new IAPSecurityException("Receipt is not readable: " + e.Message);
            }
        }

        /// <summary>
        /// Unity IAP returns store-specific receipt types such as GooglePlayReceipt, which carry
        /// more fields; this one carries only the three of the interface.
        /// </summary>
        private sealed class TestStoreReceipt : IPurchaseReceipt
        {
            public TestStoreReceipt(string productID, DateTime purchaseDate, string transactionID)
            {
                this.productID = productID;
                this.purchaseDate = purchaseDate;
                this.transactionID = transactionID;
            }

            public string productID { get; }

            public DateTime purchaseDate { get; }

            public string transactionID { get; }
        }
    }
}
