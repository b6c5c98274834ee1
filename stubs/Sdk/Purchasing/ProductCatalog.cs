// Stands in for Unity IAP's product catalog (UnityEngine.Purchasing.ProductCatalog and
// IAPConfigurationHelper). It answers the products listed in the game's own catalog file,
// Resources/IAPProductCatalog.json, read through Resources.Load<TextAsset>("IAPProductCatalog").
// Format (price and currency are optional and only feed the price shown to the player):
//   { "products": [ { "id": "coins_pack_1", "type": "Consumable", "price": 0.99, "currency": "USD" } ] }
// "type" is Consumable (the only type the game sells). An absent file gives an empty catalog.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public class ProductCatalogItem
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProductType type;

        [JsonProperty("price")]
        internal decimal price;

        [JsonProperty("currency")]
        internal string currency;
    }

    public class ProductCatalog
    {
        internal const string ResourceName = "IAPProductCatalog";

        [JsonProperty("products")]
        private List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts => products;

        public static ProductCatalog LoadDefaultCatalog()
        {
            TextAsset asset = Resources.Load<TextAsset>(ResourceName);
            if (asset == null || string.IsNullOrWhiteSpace(asset.text))
            {
                Debug.Log("IAP catalog '" + ResourceName + "' not found: the catalog is empty.");
                return new ProductCatalog();
            }

            try
            {
                ProductCatalog catalog = JsonConvert.DeserializeObject<ProductCatalog>(asset.text) ?? new ProductCatalog();
                catalog.products = catalog.products ?? new List<ProductCatalogItem>();
                return catalog;
            }
            catch (JsonException e)
            {
                Debug.LogError("IAP catalog '" + ResourceName + "' cannot be read: " + e.Message);
                return new ProductCatalog();
            }
        }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            if (builder == null)
            {
                throw new ArgumentNullException(nameof(builder));
            }

            if (catalog == null)
            {
                return;
            }

            foreach (ProductCatalogItem item in catalog.allProducts)
            {
                if (item != null && !string.IsNullOrEmpty(item.id))
                {
                    builder.AddProduct(item);
                }
            }
        }
    }
}
