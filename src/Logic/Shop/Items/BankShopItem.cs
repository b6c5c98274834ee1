/*
 * Represents a bank pack that grants a list of currencies and is sold through the app store or for
 * a soft price. Parse builds a pack from a BankItemConfig and the IAP store, and CreateFreeItem
 * builds a free pack holding a single currency. After a purchase, GiveToPlayer hands each currency
 * to the injected rewarder and OnItemBought reports analytics for the store Product. Rollback
 * spends the same currencies back from the injected wallet. Currency, Currencies and the reward
 * and rollback loops all read the one Value list.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System;
    using System.Linq;
    using MyGym.Core.Analytics;
    using MyGym.Core.Assets;
    using MyGym.Core.IAP;
    using Currencies;
    using Data;
    using Player.Wallet;
    using Rewards;
    using UnityEngine;
    using UnityEngine.Purchasing;
    using Utils;
    using View.UI;
    using View.UI.Windows;
    using View.UI.Windows.Locks;

    public class BankShopItem : InAppItem
    {
        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public IWallet Wallet { get; set; }

        private string inAppId;

        public bool IsCoinsPack
        {
            get;
            set;
        } = true;
        
        public override ShopItemType Type => ShopItemType.Bank;

        /// <summary>
        /// Takes the type of the first granted currency; First throws when Value is empty.
        /// </summary>
        public CurrencyType Currency => Value.First().Type;

        public override Sprite Icon { get; protected set; }

        public BankBadgeType Badge { get; protected set; }

        public int Percent { get; protected set; }

        public ProductInfo ProductInfo { get; protected set; }

        public override string Category => "Bank";

        public override Lock GetLock()
        {
            return new NoLock();
        }

        public override string InAppId => inAppId;

        public override System.Collections.Generic.List<ICurrency> Currencies => Value;

        private System.Collections.Generic.List<ICurrency> Value { get; set; }

        public override void GiveToPlayer(bool silently = true)
        {
            foreach (var currency in Value)
            {
                var options = new RewardOptions
                {
                    Reward = new Rewards.Types.CurrencyReward(currency),
                };
                // Silent mode clears the explosion and particle positions, so the reward is given
                // without those effects; otherwise the RewardOptions defaults are kept.
                if (silently)
                {
                    options.Explosion = OptionalPosition.Empty;
                    options.Particles = OptionalPosition.Empty;
                }
                Rewarder.GiveReward(options);
            }
        }

        /// <summary>
        /// Undoes GiveToPlayer by spending each granted currency from the wallet, in the same order
        /// as Value.
        /// </summary>
        public override void Rollback()
        {
            foreach (var currency in Value)
            {
                Wallet.Spend(currency);
            }
        }

        public override void OnItemBought(Product product)
        {
            // Ends up holding the analytics key of the last currency in Value, and that key is
            // used for the business event below.
            var analytic = "";
            foreach (var currency in Value)
            {
                analytic = CurrencyExt.AnalyticsKey(currency);
                Analytics.AddMoneyEvent(analytic, currency.Amount, new MoneyInfo("InAppPurchase", product.definition.id), true);
            }

            // An empty Value leaves the key empty, so the business event is skipped.
            if (analytic != "")
            {
                Analytics.BusinessEvent(product.metadata.isoCurrencyCode,
                    product.metadata.localizedPrice,
                    new MoneyInfo(analytic, InAppId),
                    "Shop",
                    product.receipt,
                    product.transactionID);
            }
            // Sent for every purchase, even when Value lists no currency.
            Analytics.GameEvent("In-app Purchase", new GameEventParam("Purchase Id", inAppId), new GameEventParam("Level", PlayerProfile.level));
        }

        public static BankShopItem Parse(BankItemConfig config, IIapStore store)
        {
            // A missing price config leaves Price null, which makes HasSoftPrice false. The icon
            // is indexed by the config Id. Enum.Parse ignores case and throws for a badge name
            // that is not defined.
            var item = new BankShopItem
            {
                Name = Loc.Get(config.Name),
                Id = config.Id,
                Price = config.PriceConfig == null ? null : new ItemPrice(config.PriceConfig),
                Value = config.Values,
                Icon = SingletonResource<GUICollections>.instance.shopBankTextures.array[config.Id],
                Badge = (BankBadgeType)Enum.Parse(typeof(BankBadgeType), config.Badge, true),
                Percent = config.Percent,
                inAppId = config.IapProductId,
                ProductInfo = GetProductInfo(store, config.IapProductId),
            };
            return item;
        }

        public static BankShopItem CreateFreeItem(CurrencyType type, int amount)
        {
            // Free packs get Id 0 and no price, product info or in-app id, so InAppId stays null.
            var item = new BankShopItem
            {
                Name = Loc.Get("FreeBankItem"),
                Id = 0,
                Value = new System.Collections.Generic.List<ICurrency> {amount.Of(type)},
                Icon = SingletonResource<GUICollections>.instance
                    .shopBankTextures.array[type != CurrencyType.Coins ? 9 : 3],
                Badge = BankBadgeType.Popular,
                Percent = 0,
                IsFree = true,
            };
            return item;
        }

        private static ProductInfo GetProductInfo(IIapStore store, string iapId)
        {
            ProductInfo productInfo;
            // A failed lookup only logs an error, and the out value is returned anyway.
            if (!store.GetProductInfo(iapId, out productInfo))
            {
                Debug.LogError("Can't get product info");
            }
            return productInfo;
        }
    }
}
