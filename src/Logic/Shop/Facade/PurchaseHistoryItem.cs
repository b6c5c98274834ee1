/*
 * Value record of one completed in-app purchase. The purchase processor fills it and keeps it in
 * the saved purchase history.
 */
using System;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public struct PurchaseHistoryItem
    {
        public string inAppId;
        public string platform;
        public string store;
        public DateTime purchaseDate;
        public string transactionId;
        public string appVersion;
        /// <summary>
        /// Cost taken from the IAP table entry, or 0 when the product has no entry.
        /// </summary>
        public decimal moneySpent;

        public PurchaseHistoryItem(string inAppId,
            DateTime purchaseDate,
            string transactionId,
            string appVersion,
            decimal moneySpent,
            string platform,
            string store)
        {
            this.inAppId = inAppId;
            this.purchaseDate = purchaseDate;
            this.transactionId = transactionId;
            this.appVersion = appVersion;
            this.moneySpent = moneySpent;
            this.platform = platform;
            this.store = store;
        }
    }
}
