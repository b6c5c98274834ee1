/*
 * Owns the shop save model and the registry of shops. PrepareShops injects each shop and fills it
 * from the save model, so it needs the model to be deserialized or initialized first. The provider
 * records purchased floors and walls, and marks items unlocked at a new level as new until
 * MarkNewItemsAsSeen clears them. It also keeps sport-resource unlock timers: one is started for
 * each BuySportResource event and fast-forwarded by the time elapsed when a save is loaded. Start
 * subscribes to the level-up signal and the buy event, and CleanUp unsubscribes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class ShoppingProvider : LogicComponent, IPersistent<ShopSaveModel>
    {
        private ShopSaveModel saveModel;
        private ISkipSettings cachedSportResourceItemSkipSettings;

        [Inject]
        public NewItemsCountUpdated NewItemsCountUpdated { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public LevelUpSignal LevelUpSignal { get; set; }

        /// <summary>
        /// The registry starts with one DefaultShop, and RegisterShop appends more.
        /// </summary>
        private readonly List<Shop> shops = new List<Shop> { new DefaultShop() };

        public Priority LoadPriority => Priority.Simple;

        public Shop DefaultShop => GetShop(Shop.Default);

        public void RegisterShop(Shop shop)
        {
            shops.Add(shop);
        }

        public Shop GetShop(string name)
        {
            // First throws if no shop has the id; with duplicate ids the earliest registered shop
            // wins.
            return shops.First(shop => shop.Id == name);
        }

        /// <summary>
        /// Returns a copy, so callers can't change the registry through it.
        /// </summary>
        public List<Shop> AllShops => shops.ToList();

        /// <summary>
        /// Created from balance data on first access and cached for later calls.
        /// </summary>
        public ISkipSettings SportResourceItemSkipSettings => cachedSportResourceItemSkipSettings ??
                                                              (cachedSportResourceItemSkipSettings =
                                                                  new BalanceDataSkipSettings(DataTables.instance.balanceData.Shop.sportResourceItemSkipSettings));

        #region Shopping Component

        public void AddFloor(FloorShopItem item)
        {
            // Adds only absent ids so the list stays unique, and schedules a save only when it
            // actually changed.
            if (!saveModel.PurchasedFloors.Exists(i => i == item.Id))
            {
                saveModel.PurchasedFloors.Add(item.Id);
                ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            }
        }

        public void AddWall(WallShopItem item)
        {
            if (!saveModel.PurchasedWalls.Exists(i => i == item.Id))
            {
                saveModel.PurchasedWalls.Add(item.Id);
                ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            }
        }

        public void PrepareShops()
        {
            foreach (var shop in shops)
            {
                // Injection happens before Prepare because FillItems reads injected dependencies
                // such as the data tables.
                Binder.injector.Inject(shop, false);
                shop.Prepare(saveModel);
            }
        }

        protected override void Start()
        {
            base.Start();

            // If the signal wasn't injected, no level-up listener is added.
            LevelUpSignal?.AddListener(OnLevelUp);
            BuySportResource.Event += OnBuySportResourceEvent;
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            LevelUpSignal?.RemoveListener(OnLevelUp);
            BuySportResource.Event -= OnBuySportResourceEvent;
        }

        private void OnLevelUp(int lvl)
        {
            DetectNewItems();
        }

        private void DetectNewItems()
        {
            var lvl = PlayerProfile.level;

            // Picks items whose price level equals the current level; items without a price are
            // skipped.
            var items = DefaultShop.GetItems<ShopItem>()
                                   .Where(item => item.Price != null && item.Price.Level == lvl);

            // One instance is reused for every item; NewItemType is a struct, so each Add stores
            // a copy.
            var newItemType = new NewItemType();
            foreach (var item in items)
            {
                newItemType.id = item.Id;
                newItemType.category = item.Type;

                // Bank, sport resource and sport equipment items are never marked as new.
                if (newItemType.category == ShopItemType.Bank ||
                    newItemType.category == ShopItemType.SportResources ||
                    newItemType.category == ShopItemType.SportEquipment)
                    continue;

                saveModel.NewItems.Add(newItemType);
            }

            // The count is dispatched even when nothing was added.
            NewItemsCountUpdated.Dispatch(saveModel.NewItems.Count);
        }

        public List<NewItemType> GetNew()
        {
            return saveModel.NewItems;
        }

        public void MarkNewItemsAsSeen(ShopItemType category, params int[] ids)
        {
            // A null or empty ids array clears the whole category; otherwise only matching ids
            // within that category are removed. For example, category Decor with ids {5} removes
            // only the Decor entry with id 5.
            var count = saveModel.NewItems.RemoveAll(
                x =>
                {
                    if (ids == null || ids.Length == 0)
                        return x.category == category;
                    return x.category == category && ids.Contains(x.id);
                });
            // Saving and signalling happen only if something was removed.
            if (count > 0)
            {
                ScheduleSave(ScheduledSaveType.SaveSoon);
                NewItemsCountUpdated.Dispatch(saveModel.NewItems.Count);
            }
        }

        #endregion

        #region Data setters getter extractors

        public bool IsOwned(FloorShopItem item)
        {
            return saveModel.PurchasedFloors.Exists(i => i == item.Id);
        }

        public bool IsOwned(WallShopItem item)
        {
            return saveModel.PurchasedWalls.Exists(i => i == item.Id);
        }

        #endregion

        #region SportResourceShopItemTimer

        public TimerFloat GetTimerForItem(SportResourceShopItem item)
        {
            // A finished timer (zero or fewer seconds left) is removed on lookup, so callers get
            // null both for a missing timer and for a finished one.
            if (saveModel.Timers.TryGetValue(item.StorableType.Id, out var timer))
            {
                if (timer.SecondsToFinish > 0f)
                {
                    return timer;
                }
                else
                {
                    saveModel.Timers.Remove(item.StorableType.Id);
                }
            }

            return null;
        }

        public void RemoveTimerForItem(SportResourceShopItem item)
        {
            // Removing a missing timer only logs an error.
            if (saveModel.Timers.ContainsKey(item.StorableType.Id))
            {
                saveModel.Timers.Remove(item.StorableType.Id);
            }
            else
            {
                Debug.LogError("Can't remove timer");
            }
        }

        private void OnBuySportResourceEvent(SportResourceShopItem item)
        {
            AddTimerForItem(item);
        }

        private void AddTimerForItem(SportResourceShopItem item)
        {
            // One timer per resource id; a second add is logged and ignored.
            if (saveModel.Timers.ContainsKey(item.StorableType.Id))
            {
                Debug.LogError("Can't add timer second time");
                return;
            }

            var sportConfig = DataTables.instance.sportResources;

            var timeToFinish = 0f;
            // The loop doesn't break, so if several configs match, the last one wins.
            foreach (var config in sportConfig)
            {
                if (config.Id == item.StorableType)
                {
                    timeToFinish = config.UnlockTimeSeconds;
                }
            }

            // With no matching config, or a zero unlock time, the timer falls back to 60 seconds.
            if (timeToFinish == 0)
            {
                timeToFinish = 60f;
            }

            var timer = new TimerFloat(timeToFinish);
            saveModel.Timers.Add(item.StorableType.Id, timer);
        }

        #endregion

        #region IPersistent

        public void OnPreLoad()
        {
        }

        public void OnLoaded(bool success)
        {
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            // Each timer is fast-forwarded by the seconds elapsed since the save.
            if (saveModel.Timers != null)
            {
                foreach (var timer in saveModel.Timers)
                {
                    timer.Value.FastForward((float) timePassedSinceSave.TotalSeconds);
                }
            }

            // Drops markers whose category is None, then dispatches the count so listeners see the
            // loaded total.
            saveModel.NewItems = saveModel.NewItems.Where(type => type.category != ShopItemType.None).ToList();
            NewItemsCountUpdated.Dispatch(saveModel.NewItems.Count);
        }

        public void OnLoadSkipped()
        {
            InitDefaultData();

            // A fresh game starts owning floor 0 and wall 0, which DefaultShop then restores as
            // purchased if those resources exist.
            saveModel.PurchasedFloors.Add(0);
            saveModel.PurchasedWalls.Add(0);
        }

        public void InitDefaultData()
        {
            saveModel = new ShopSaveModel();
        }

        public ShopSaveModel Serialize()
        {
            // Returns the live model rather than a copy.
            return saveModel;
        }

        public bool Deserialize(ShopSaveModel obj)
        {
            // Replaces the model wholesale and always reports success.
            saveModel = obj;
            return true;
        }

        #endregion
    }
}
