/*
 * Wraps one in-app product of a special offer as a bank shop item, fixing the offer, store product
 * info, in-app id and content bundle at construction. Currencies lists only the coin and buck
 * amounts above zero. GiveToPlayer grants both amounts through the rewarder, and Rollback spends
 * the same amounts from the wallet to undo that grant. OnItemBought marks the offer purchased,
 * then reports the sale and the bundle to analytics.
 */
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.SpecialOffers;
using UnityEngine;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Locks;
using GalraLio.Utils;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    public class OfferShopItem : InAppItem
    {
        /// <summary>
        /// Store product info captured at construction; LocalizedPrice reads its price string from
        /// it.
        /// </summary>
        private readonly ProductInfo product;

        private readonly SpecialOffer offer;

        private readonly string inAppId;

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public IWallet Wallet { get; set; }

        public override ShopItemType Type
        {
            get { return ShopItemType.Bank; }
        }

        public override string Category
        {
            get { return "Offer"; }
        }

        public override UnityEngine.Sprite Icon { get; protected set; } = View.UI.Icons.General.SpecialOffer;
        /// <summary>
        /// SpecialOffer.ShopItems builds one of these per in-app id, passing the content at the
        /// same index as that id.
        /// </summary>
        public OfferShopItem(SpecialOffer offer, ProductInfo product, string inAppId, SpecialOfferContent content)
        {
            this.product = product;
            this.offer = offer;
            this.inAppId = inAppId;
            Content = content;
        }

        public override Lock GetLock()
        {
            return new NoLock();
        }

        public override string InAppId
        {
            get { return inAppId; }
        }

        public string LocalizedPrice
        {
            get { return product.metaData.localizedPriceString; }
        }

        private SpecialOfferContent Content { get; set; }

        /// <summary>
        /// A new list is built on each read, so a bundle with 500 coins and 0 bucks yields only a
        /// Coins entry.
        /// </summary>
        public override System.Collections.Generic.List<ICurrency> Currencies
        {
            get
            {
                var result = new System.Collections.Generic.List<ICurrency>();

                SpecialOfferContent content = Content;
                if (content.Coins > 0)
                {
                    result.Add(CurrencyExt.Of<Coins>(content.Coins));
                }

                if (content.Bucks > 0)
                {
                    result.Add(CurrencyExt.Of<FitBucks>(content.Bucks));
                }

                return result;
            }
        }

        /// <summary>
        /// Coins and bucks go out as two separate rewards, each with no particle or explosion
        /// position.
        /// </summary>
        public override void GiveToPlayer(bool silently = true)
        {
            Rewarder.GiveReward(new RewardOptions()
            {
                Reward = new CurrencyReward(CurrencyExt.Of<Coins>(Content.Coins)),
                Particles = OptionalPosition.Empty,
                Explosion = OptionalPosition.Empty,
            });
            Rewarder.GiveReward(new RewardOptions()
            {
                Reward = new CurrencyReward(CurrencyExt.Of<FitBucks>(Content.Bucks)),
                Particles = OptionalPosition.Empty,
                Explosion = OptionalPosition.Empty,
            });
        }

        /// <summary>
        /// Undoes GiveToPlayer by spending the same coin and buck amounts from the wallet.
        /// </summary>
        public override void Rollback()
        {
            Wallet.Spend(new Coins(Content.Coins));
            Wallet.Spend(new FitBucks(Content.Bucks));
        }

        public override void OnItemBought(UnityEngine.Purchasing.Product product)
        {
            // The offer is marked purchased before any reporting, so the purchase is recorded even
            // if an analytics call fails.
            offer.Purchase();
            // Revenue fields come from the completed store product passed in, not from the cached
            // ProductInfo.
            Analytics.BusinessEvent(
                product.metadata.isoCurrencyCode,
                product.metadata.localizedPrice,
                new MyGym.Core.Analytics.MoneyInfo("SpecialOffer", InAppId),
                "Shop",
                product.receipt,
                product.transactionID
            );
            // Reports every in-app id of the offer, not just this item's, together with the
            // player's level.
            Analytics.GameEvent("In-app Purchase",
                new MyGym.Core.Analytics.GameEventParam("Purchase Id", offer.InAppIds),
                new MyGym.Core.Analytics.GameEventParam("Level", PlayerProfile.level),
                new MyGym.Core.Analytics.GameEventParam("Coins Amount", Content.Coins),
                new MyGym.Core.Analytics.GameEventParam("FitBucks Amount", Content.Bucks)
            );
        }
    }
}
