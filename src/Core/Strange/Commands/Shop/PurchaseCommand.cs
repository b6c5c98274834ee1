/*
 * Shared purchase flow for the shop commands, built on the StrangeIoC Command base. The abstract
 * base holds the injected services and three helpers. TryBuy buys one sport resource outright. Two
 * fallbacks handle a player who is short of currencies: they price the shortage in FitBucks and
 * open the confirm-with-bucks screen through BuyCurrenciesForBucks. Each concrete command runs one
 * path. In-app items open a window when free, spend soft currency, or go through the store
 * protocol. Estate items go through a preview and fall back to bucks if confirming fails. Sport
 * resources check storage, try TryBuy, then fall back to bucks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using Loc = GalraLio.MyGym.Data.Loc;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using strange.extensions.command.impl;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Shop {
    public abstract class PurchaseCommand : Command {
        [Inject] public ShoppingProvider ShoppingProvider { get; set; }
        [Inject] public ICoroutineProvider Coroutiner { get; set; }
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public IShopPurchaseProtocol<EstateShopItem> EstateShop { get; set; }
        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [Inject] public SaveRequested SaveRequested { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }
        [Inject] public IRewarder Rewarder { get; set; }
        [Inject] public IWallet Wallet { get; set; }
        [Inject] public IStorage Storage { get; set; }
        [Inject] public ItemBought ItemBought { get; set; }

        /// <summary>
        /// Converts only a currency shortage. If the profile also lacks non-currency resources or
        /// FitBucks themselves, there is nothing to convert, so the purchase is cancelled.
        /// Otherwise the missing currencies are offered for bucks. The protocol's purchase is
        /// confirmed once they are granted, or cancelled if the player backs out.
        /// </summary>
        protected void BuyWithBucksInsteadOfCurrencies<T>(
            IShopPurchaseProtocol<T> protocol
        ) where T : ShopItem {
            var priceData = protocol.ItemToBuy.Price;
            var priceShortage = PlayerProfile.GetPriceShortage(priceData);

            if (priceShortage.Resources.Any() ||
                priceShortage.FitBucks() != null
            ) {
                protocol.CancelPurchase();
                return;
            }

            // For estate items the second MoneyInfo label is the estate's localisation name id
            // instead of the shop category; other item types keep the category.
            string categoryName = protocol.ItemToBuy.Category;
            var estateItem = protocol.ItemToBuy as EstateShopItem;
            if (protocol.ItemToBuy is EstateShopItem) {
                categoryName = estateItem.Estate.locNameId;
            }
            BuyCurrenciesForBucks(
                priceShortage.Currencies,
                new MoneyInfo(protocol.ItemToBuy.Category + " with Conversion", categoryName),
                () => {
                    protocol.ConfirmPurchase();
                },
                protocol.CancelPurchase);
        }

        /// <summary>
        /// Acts only when the price is in coins alone; for any other price this method does
        /// nothing. The amount asked for is the price minus the wallet balance. For example, a
        /// 500-coin item with 320 coins in the wallet asks for 180 coins' worth of bucks.
        /// </summary>
        protected void BuyWithBucksInsteadOfCurrencies(
            SportResourcesShopItemViewModel viewItem, SportResourceShopItem item
        ) {
            var priceData = item.Price;
            if ( priceData.IsCoinsOnly()) {
                int notEnoughCash = priceData.Currencies.OfType<Coins>().First().Amount -
                    Wallet.GetAmountOf(CurrencyType.Coins);

                Coins skipPrice = new Coins(notEnoughCash);

                BuyCurrenciesForBucks(
                    new List<ICurrency> { skipPrice.Amount.Of<Coins>() },
                    new MoneyInfo(item.Category, "BuyWithBucks"),
                    () => {
                        // The bought coins have been granted by now, so TryBuy is retried. On
                        // success the skip controls are reset and the shop is reopened on this
                        // resource.
                        if ( TryBuy(item)) {
                            viewItem.ForceShowSkip = false;
                            viewItem.SkipAvailable = true;
                            WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions() {
                                ShowResource = item.StorableType
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// Shows the scene's confirm-with-bucks screen for the given currencies and wires its shop,
        /// confirm and cancel handlers, so a GUIRoot must exist in the scene. The bucks price is
        /// the sum of each currency's FitBucks conversion. onCancel is optional and is handed to
        /// the screen as its cancel handler even when null.
        /// </summary>
        protected void BuyCurrenciesForBucks(
            List<ICurrency> currencies,
            MoneyInfo info,
            Action onSuccess,
            Action onCancel = null
        ) {
            var guiRoot = UnityEngine.Object.FindObjectOfType<GUIRoot>();
            var bucksScreen = guiRoot.confirmWithBucks;

            // converting all currencies to bucks for convenience:
            var bucksPrice = new ItemPrice(
                currencies.Sum(currency => currency.ToFitBucks().Amount).Of<FitBucks>());

            bucksScreen.OnNeedResources(
                new ItemPrice { Currencies = currencies },
                bucksPrice.FitBucks().Amount,
                false);

            // Going to the bank abandons this purchase, so onCancel runs after the bank window has
            // been requested.
            bucksScreen.OnOpenShop = () => {
                WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions {
                    Currency = CurrencyType.Coins
                });
                Analytics.DetailedGameEvent("Bank Open", "From", "PopUp");

                if ( onCancel != null) {
                    onCancel();
                }
            };

            // Each currency is granted as a separate reward only after the bucks are spent.
            // onSuccess runs after every currency has been granted. A failed spend runs onCancel
            // instead.
            bucksScreen.OnConfirm = () => {
                // spend bucks
                bool result = PlayerProfile.SpendMoney(
                    bucksPrice,
                    info);

                if ( result) {
                    foreach ( var currency in currencies ) {
                        Rewarder.GiveReward(new RewardOptions {
                            Reward = new CurrencyReward(currency, new MoneyInfo(info.itemType, "BuyWithBucks")),
                            Explosion = OptionalPosition.Empty,
                            Particles = OptionalPosition.Empty
                        });
                    }

                    onSuccess();
                } else {
                    if ( onCancel != null) {
                        onCancel();
                    }
                }
            };

            bucksScreen.OnCancel = onCancel;
        }

        /// <summary>
        /// Buys exactly one unit of the resource. Returns true only when the price is spent and the
        /// unit is added to storage. In that case it requests a save on this frame and announces
        /// the purchase through the static event and the ItemBought signal. Outside tutorials, the
        /// full-storage check here only logs a warning.
        /// </summary>
        public bool TryBuy(SportResourceShopItem item) {
            var info = new MoneyInfo("SportResource", item.StorableType.Id);

            bool isTutorialRunning = LogicTutorial.IsAnyTutorialRunning;

            if ( !isTutorialRunning) {
                if ( !Storage.CanAcceptResourcesCompletely(new Dictionary<StorableType, int> {
                    { item.StorableType, 1 }
                }) ) {
                    Debug.LogWarning(string.Format("Can't add resource {0} to storage - storage is full.", item.Id));
                }
            }

            if ( PlayerProfile.SpendMoney(item.Price, info)) {
                if ( Storage.AddResource(item.StorableType, 1, isTutorialRunning, new MoneyInfo("Shop", item.StorableType.ToString()))) {
                    SaveRequested.Dispatch(SaveType.OnThisFrame);
                    StaticEvent<BuySportResource.Delegate, SportResourceShopItem>.Send(item);
                    ItemBought.Dispatch(item);
                    return true;
                } else {
                    Debug.LogError(string.Format("Can't add bought resource {0} to storage", item.Id));
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Free items and soft-priced items never reach the store protocol; only the remaining in-app
    /// items need a working network.
    /// </summary>
    public class TryToBuyInAppItemCommand : PurchaseCommand {
        [Inject] public InAppItem Item { get; set; }
        [Inject] public IShopPurchaseProtocol<InAppItem> Protocol { get; set; }

        [Inject] public WindowHideRequest WindowHideRequest { get; set; }
        [Inject] public WindowRequestSignal WindowRequestSignal { get; set; }

        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject] public Core.Network.INetworkStatusChecker NetworkStatusChecker { get; set; }
        [Inject] public ReportNetworkStatus ReportNetworkStatus { get; set; }

        public override void Execute() {
            if ( Item.IsFree) {
                WindowWithOptionsRequest.Dispatch(new InApp(), new InAppWindowOptions() {
                    Item = Item
                });

                return;
            } else if ( Item.HasSoftPrice) {
                // A soft-priced item opens its window only if the spend succeeds; otherwise the
                // command just ends.
                bool result = PlayerProfile.SpendMoney(Item.Price, new MoneyInfo("InAppSoftPrice", Item.InAppId));

                if ( result) {
                    WindowWithOptionsRequest.Dispatch(new InApp(), new InAppWindowOptions() {
                        Item = Item
                    });
                }

                return;
            }

            var guiRoot = UnityEngine.Object.FindObjectOfType<GUIRoot>();
            var currentNetStatus = NetworkStatusChecker.CurrentStatus;

            // Any status other than OK is passed to ReportNetworkStatus, and no purchase starts.
            if ( currentNetStatus == Core.Network.GenericNetworkStatus.OK) {
                var confirmed = Protocol.InitPreview(Item);

                // When InitPreview returns false, no window opens and a not-available dialog is
                // shown instead.
                if ( confirmed) {
                    WindowRequestSignal.Dispatch(new InApp());
                    Protocol.ConfirmPurchase();
                } else {
                    guiRoot.confirmWnd.OnCustom(Loc.Get("inAppPurchaseNotAvailableHeader"),
                    Loc.Get("inAppPurchaseNotAvailableMessage"),
                    null);
                }
            } else {
                ReportNetworkStatus.Dispatch(currentNetStatus);
            }
        }
    }


    /// <summary>
    /// Handles only decor, equipment and sport equipment estate items; any other type throws before
    /// a preview is started.
    /// </summary>
    public class TryToBuyItemCommand : PurchaseCommand {
        [Inject] public EstateShopItem Data { get; set; }

        public override void Execute() {
            if (Data.Type != ShopItemType.Decor &&
                Data.Type != ShopItemType.Equipment &&
                Data.Type != ShopItemType.SportEquipment) {
                throw new Exception(string.Format("Can not buy item of type {0} in this command", Data.Type));
            }

            TryToBuyEquipDecor(Data);
        }

        private void TryToBuyEquipDecor(EstateShopItem item) {
            EstateShop.InitPreview(item, OnEquipmentDecorPreviewFinished);
        }

        /// <summary>
        /// Callback from the estate preview. A declined preview cancels the purchase. If an
        /// accepted preview's confirmation returns false, the missing currencies are offered for
        /// bucks.
        /// </summary>
        private void OnEquipmentDecorPreviewFinished(bool accepted) {
            if ( accepted) {
                var result = EstateShop.ConfirmPurchase();

                if ( result == false) {
                    BuyWithBucksInsteadOfCurrencies(EstateShop);
                }
            } else {
                EstateShop.CancelPurchase();
            }
        }
    }

    /// <summary>
    /// During a tutorial the full-storage warning is skipped and the purchase is attempted
    /// directly.
    /// </summary>
    public class TryToBuySportResourceCommand : PurchaseCommand {
        [Inject] public SportResourcesShopItemViewModel ViewModel { get; set; }

        public override void Execute() {
            var bp = UnityEngine.Object.FindObjectOfType<GalraLio.MyGym.Presentation.Base.BasePresenter>().playerProfileInteractionProvider;

            var item = ViewModel.Data;

            // если не хватило места, предложить:
            if (bp.storage.IsFull && !LogicTutorial.IsAnyTutorialRunning) {
                bp.WarnStorageIsFull(true);
            } else if ( TryBuy(item) ) {
                ViewModel.Lock = item.GetLock();
                ViewModel.InStorage = item.Count;
                ViewModel.ForceShowSkip = false;
                ViewModel.SkipAvailable = true;
            } else {
                // Every TryBuy failure ends here, but the bucks fallback only acts on coin-only
                // prices.
                BuyWithBucksInsteadOfCurrencies(ViewModel, item);
            }
        }
    }
}
