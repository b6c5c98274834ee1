/*
 * Handles the 18-to-19 step by splitting the top-level "Shop" object. Shop is replaced in place by
 * "InAppPurchases" with the same content, and a deep copy without "purchaseHistory" is stored as
 * "Shopping". A save with no Shop is unchanged.
 */
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class ShopSaveDivider : IncrementalSaveConverter
    {
        public ShopSaveDivider() { }

        protected override bool CanConvertFromVersion(int version)
        {
            return version == 18;
        }

        protected override int GoalVersion => 19;

        protected override void ConvertInternal(JObject jObject)
        {
            JToken jShopping = jObject["Shop"];
            if (jShopping == null) return;

            JToken clone = jShopping.DeepClone();
            JProperty iap = new JProperty("InAppPurchases", jShopping);
            jShopping.Parent.Replace(iap);

            // Only the copy loses purchaseHistory, and InAppPurchases keeps it, which matches the
            // key that PurchasesSaveModel reads.
            clone.Children<JProperty>().FirstOrDefault(p => p.Name == "purchaseHistory")?.Remove();
            jObject["Shopping"] = clone;
        }
    }
}
