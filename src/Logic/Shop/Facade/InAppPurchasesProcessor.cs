/*
 * Connects the shop to the in-app store. The shop calls InitPreview to hold one InAppItem as
 * pending. ConfirmPurchase then sends that item's InAppId to the store, or CancelPurchase drops
 * it. When the store reports a completed product, ProcessInAppPurchase maps the product id back to
 * a shop item and appends a history record. It then asks the player profile to apply the
 * transaction and, on success, runs the item's own handling, updates ad and analytics counters and
 * schedules a save. The component registers as the store's purchase processor in Start and
 * unregisters in CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.IAP;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class InAppPurchasesProcessor : LogicComponent, IPersistent<PurchasesSaveModel>, IShopPurchaseProtocol<InAppItem>, IPurchaseProcessor
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IIapStore IapStore { get; set; }
        [Inject] public IModalConfirmWindow ModalConfirmWindow { get; set; }
        [Inject] public ShoppingProvider ShoppingProvider { get; set; }

        /// <summary>
        /// Data storage mode for the fake store UI
        /// </summary>
        public FakeStoreUIMode FakeStoreUiMode = FakeStoreUIMode.DeveloperUser;

        /// <summary>
        /// Save returns this object as-is and load replaces it with the loaded object. Only its
        /// PurchaseHistory list is used here, and the list's Count feeds the in-app counters.
        /// </summary>
        public PurchasesSaveModel persistentData;
        private bool              iapInitialized;
        /// <summary>
        /// At most one item waits for confirmation; while it is set, InitPreview refuses any other
        /// item.
        /// </summary>
        private InAppItem         pendingBankItem;

        public Priority LoadPriority
        {
            get { return Priority.Simple; }
        }

        InAppItem IShopPurchaseProtocol<InAppItem>.ItemToBuy
        {
            get { return pendingBankItem; }
        }

        protected override void PreStart()
        {
            base.PreStart();

            ReinitPersistentData();
        }

        protected override void Start()
        {
            base.Start();

            // Registering here lets the store route completed products to ProcessInAppPurchase.
            // CleanUp sets it back to null so the store stops holding this component.
            IapStore.PurchaseProcessor = this;
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            IapStore.PurchaseProcessor = null;
        }

        /// <summary>
        /// Searches the default shop's EquipShopItem entries and returns the first whose Estate
        /// matches, or null if none does.
        /// </summary>
        public EstateShopItem FindShopItemForEstateType(EstateType estateType)
        {
            var defaultShopEstateItems = ShoppingProvider.DefaultShop.GetItems<EquipShopItem>();
            return defaultShopEstateItems.FirstOrDefault(shopItem => shopItem.Estate == estateType);
        }

        /// <summary>
        /// Applies the fake store UI mode once. The flag stays false while IapStore is null, so a
        /// later call tries again.
        /// </summary>
        void TryInit()
        {
            if (!iapInitialized && IapStore != null)
            {
                IapStore.SetFakeStoreUiMode(FakeStoreUiMode);
                iapInitialized = true;
            }
        }

        #region Persistent

        /// <summary>
        /// Makes sure the model and its history list exist and leaves the history empty. An
        /// existing list is cleared in place rather than replaced.
        /// </summary>
        void ReinitPersistentData()
        {
            if (persistentData == null)
            {
                persistentData = new PurchasesSaveModel();
            }

            if (persistentData.PurchaseHistory == null)
            {
                persistentData.PurchaseHistory = new List<PurchaseHistoryItem>(32);
            }
            else
            {
                persistentData.PurchaseHistory.Clear();
            }
        }

        #endregion

        #region IShopPurchaseProtocol

        /// <summary>
        /// Accepts the item only when nothing is pending and the store reports it is initialized.
        /// The preview callback is not invoked here.
        /// </summary>
        bool IShopPurchaseProtocol<InAppItem>.InitPreview(InAppItem item, Action<bool> OnFinishedPreview)
        {
            TryInit();

            if (pendingBankItem == null && IapStore != null && IapStore.IsInitialized)
            {
                pendingBankItem = item;
                return true;
            }

            return false;
        }

        bool IShopPurchaseProtocol<InAppItem>.ConfirmPurchase()
        {
            TryInit();

            if (pendingBankItem != null && IapStore != null)
            {
                // Pending is cleared before the store request, so a false or throwing request
                // still leaves room for a new preview.
                var item = pendingBankItem;
                pendingBankItem = null;

                return IapStore.InitiatePurchaseRequest(item.InAppId);
            }
            else
            {
                pendingBankItem = null;
                return false;
            }
        }

        void IShopPurchaseProtocol<InAppItem>.CancelPurchase()
        {
            pendingBankItem = null;
        }

        /// <summary>
        /// In-app items are not restored through this protocol; the call only logs an error.
        /// </summary>
        void IShopPurchaseProtocol<InAppItem>.RestoreOwnedItem(InAppItem item)
        {
            Debug.LogError("IMPOSIBRU : IShopPurchaseProtocol.RestoreOwnedItem you can't call this method.");
        }

        #endregion

        #region IPersistent

        public void InitDefaultData()
        {
            ReinitPersistentData();
        }

        /// <summary>
        /// Takes the loaded model by reference without checks; OnLoaded afterwards supplies a
        /// missing history list.
        /// </summary>
        public bool Deserialize(PurchasesSaveModel obj)
        {
            persistentData = obj;
            return true;
        }

        public PurchasesSaveModel Serialize()
        {
            return persistentData;
        }

        public void OnPreLoad()
        {
            ReinitPersistentData();
        }

        /// <summary>
        /// A successful load keeps the loaded history and only creates the list when it is null. A
        /// failed load resets the data to an empty history.
        /// </summary>
        public void OnLoaded(bool success)
        {
            if (success)
            {
                if (persistentData.PurchaseHistory == null)
                {
                    persistentData.PurchaseHistory = new List<PurchaseHistoryItem>(32);
                }
            }
            else
            {
                ReinitPersistentData();
            }
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
        }

        public void OnLoadSkipped()
        {
        }
        
        #endregion

        /// <summary>
        /// Compares the store product id with each InAppItem's InAppId in the default shop; returns
        /// null when nothing matches.
        /// </summary>
        public InAppItem FindBankShopItemByIapProductId(string iapProductId)
        {
            return ShoppingProvider.DefaultShop.GetItems<InAppItem>().FirstOrDefault(shopItem => shopItem.InAppId == iapProductId);
        }

        /// <summary>
        /// Returns true only when the item is found and the profile transaction succeeds. An
        /// exception from building the entry or from the profile call yields false.
        /// </summary>
        public async Task<bool> ProcessInAppPurchase(Product product, string storeId)
        {
            InAppItem item = FindBankShopItemByIapProductId(product.definition.id);
            Debug.Log(string.Format("LogicShop: Purchase completed. IAP Product ID: {0}, Item: {1} ({2}).",
                product.definition.id, item?.Id ?? -1, item?.Name ?? "?"));
            if (item == null)
            {
                Debug.LogError(string.Format("Shop item is null! {0}", product.definition.id));
                return false;
            }

            try
            {
                // A missing table entry leaves iapEntry null, so moneySpent falls back to 0.
                DataTables.instance.iapEntries.TryGetValue(product.definition.id, out IAPEntryData iapEntry);

                var historyItem = new PurchaseHistoryItem(product.definition.id, DateTime.UtcNow,
                    product.transactionID ?? String.Empty,
                    Application.version, iapEntry?.defaultCost ?? 0,
                    Application.platform.ToString(),
                    storeId);
                // The entry is added before the awaited profile call and is removed again if that
                // call reports failure.
                persistentData.PurchaseHistory.Add(historyItem);

                var result = await PlayerProfile.PurchaseInAppTransactionAsync(item);

                if (result)
                {
                    try
                    {
                        // Exceptions here are logged as warnings and do not change the true
                        // result.
                        item.OnItemBought(product);

                        if (GalraLio.MyGym.Core.Advertisements.Advertisements.instance != null)
                        {
                            // Both counters receive the history count, which already includes this
                            // purchase. For example, the third recorded purchase sends 3.
                            GalraLio.MyGym.Core.Advertisements.Advertisements.instance.SetupInAppsCount(persistentData.PurchaseHistory
                                .Count);
                            Analytics.SetInAppsCount(persistentData.PurchaseHistory.Count);
                        }

                        ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(
                            string.Format("Got exception in post-processing purchase (non-critical part):\n {0}", e));
                    }

                    // This call sits outside the inner try, so a save is still requested when
                    // post-processing throws before its own save.
                    ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                }
                else
                {
                    persistentData.PurchaseHistory.Remove(historyItem);
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }
    }
}
