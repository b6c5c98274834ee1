// Stands in for Unity IAP (UnityEngine.Purchasing): module, configuration builder, store
// controller and listener. The store initializes at once with the catalog's products (no products:
// OnInitializeFailed(NoProductsAvailable)). Billing is not rebuilt: every purchase answers unpaid
// (OnPurchaseFailed with PaymentDeclined) half a second later, unless a test has set
// TestStore.PayForPurchases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode
    {
        Default,
        StandardUser,
        DeveloperUser
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public abstract class AbstractPurchasingModule
    {
    }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        private static StandardPurchasingModule instance;

        private StandardPurchasingModule()
        {
        }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>
        /// The instance is kept for the whole run, so a useFakeStoreUIMode set once stays set; the
        /// mode changes nothing in this stub.
        /// </summary>
        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductCatalogItem> items = new List<ProductCatalogItem>();

        private ConfigurationBuilder()
        {
        }

        internal IReadOnlyList<ProductCatalogItem> Items => items;

        /// <summary>
        /// Both modules are ignored, and the builder starts empty.
        /// </summary>
        public static ConfigurationBuilder Instance(AbstractPurchasingModule first, params AbstractPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// An item with an id already present replaces the earlier one, so each id appears once.
        /// </summary>
        internal void AddProduct(ProductCatalogItem item)
        {
            items.RemoveAll(existing => existing.id == item.id);
            items.Add(item);
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }

        public string storeSpecificId { get; }

        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string currency)
        {
            localizedPrice = price;
            isoCurrencyCode = currency;
            localizedPriceString = price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currency;
        }

        public string localizedPriceString { get; }

        public decimal localizedPrice { get; }

        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        // Both stay null until a paid purchase of this product (tests only, see TestStore).
        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId, string payload);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Unlike Unity IAP, which answers asynchronously, the listener's OnInitialized or
        /// OnInitializeFailed runs within this call, so the listener must be ready before
        /// Initialize is called.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null)
            {
                throw new ArgumentNullException(listener == null ? nameof(listener) : nameof(builder));
            }

            // Each product's store-specific id is its own id, and its price and currency come from
            // the catalog item rather than from a store; an empty currency falls back to "USD".
            Product[] products = builder.Items
                .Select(item => new Product(
                    new ProductDefinition(item.id, item.id, item.type),
                    new ProductMetadata(item.price, string.IsNullOrEmpty(item.currency) ? "USD" : item.currency)))
                .ToArray();
            if (products.Length == 0)
            {
                Debug.Log("IAP store: no products to sell.");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            Debug.Log("IAP store initialized with " + products.Length + " products (billing is not rebuilt).");
            var store = new TestStore.Controller(listener, new ProductCollection(products));
            // The controller is passed as the extension provider as well, but it offers no store
            // extensions.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind this stand-in. FOR TESTS ONLY: a test may set <see cref="PayForPurchases"/>
    /// to make purchases succeed; nothing else sets it. While it is false (the default) every
    /// purchase answers unpaid.
    /// </summary>
    public static class TestStore
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> issuedReceipts = new Dictionary<string, string>();

        /// <summary>For tests only. When true, a purchase succeeds with a receipt and a transaction id,
        /// the listener's ProcessPurchase is called and CrossPlatformValidator accepts that receipt.</summary>
        public static bool PayForPurchases { get; set; }

        internal const string StoreName = "TestStore";

        internal static bool IsIssued(string transactionId, string receipt)
        {
            lock (sync)
            {
                return transactionId != null && issuedReceipts.TryGetValue(transactionId, out string issued) && issued == receipt;
            }
        }

        private static void Issue(Product product, string payload)
        {
            string transactionId = "TEST." + Guid.NewGuid().ToString("N");
            string purchaseJson = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", transactionId },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "developerPayload", payload ?? string.Empty }
            });
            string storePayload = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "json", purchaseJson },
                { "signature", string.Empty }
            });
            string receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", StoreName },
                { "TransactionID", transactionId },
                { "Payload", storePayload }
            });
            lock (sync)
            {
                issuedReceipts[transactionId] = receipt;
            }

            product.transactionID = transactionId;
            product.receipt = receipt;
        }

        internal sealed class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            private readonly HashSet<string> pending = new HashSet<string>();

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId, string payload)
            {
                // The store's payment sheet answers a moment later, never within the call.
                LibraryStandIns.LibraryRunner.Run(Purchase(productId, payload));
            }

            private IEnumerator Purchase(string productId, string payload)
            {
                yield return new WaitForSeconds(0.5f);
                Product product = products.WithID(productId);
                if (product == null)
                {
                    // No product with this id was sold, so the listener gets a new zero-priced
                    // consumable carrying the asked id rather than null.
                    var unknown = new Product(new ProductDefinition(productId, productId, ProductType.Consumable), new ProductMetadata(0m, "USD"));
                    listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                    yield break;
                }

                // A product whose ProcessPurchase answered Pending blocks further purchases of the
                // same id until ConfirmPendingPurchase removes it.
                if (pending.Contains(productId))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    yield break;
                }

                if (!PayForPurchases)
                {
                    Debug.Log("IAP store: purchase of '" + productId + "' is not paid (billing is not rebuilt).");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    yield break;
                }

                Issue(product, payload);
                Debug.Log("IAP store: test purchase of '" + productId + "' paid, transaction " + product.transactionID + ".");
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                {
                    pending.Add(productId);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null && pending.Remove(product.definition.id))
                {
                    Debug.Log("IAP store: transaction " + product.transactionID + " finished.");
                }
            }
        }
    }
}
