/*
 * Shop entry for a sport resource whose restock runs behind a timer held by the shopping provider.
 * The timer is looked up on every read. When it is absent, all time and skip members return empty
 * values: zero, MinValue, null or Disabled. TrySkipAsync asks the skip strategy to skip or shorten
 * the remaining time, then either removes the timer or fast-forwards it. GetLock checks the player
 * level, then whether any exercise needing this resource uses equipment the club cannot hold yet,
 * and then whether a timer is running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Locks;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using UnityEngine;
using GalraLio.MyGym.Data.Sport;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    public class SportResourceShopItem : ShopItem, ISkippable, ITimedProcess
    {
        /// <summary>
        /// Per-item skip settings; while null, the provider's shared sport resource settings apply.
        /// </summary>
        private ISkipSettings customSkipSettings;

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        [Inject]
        public ISkipStrategy SkipStrategy { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        public override ShopItemType Type
        {
            get { return ShopItemType.SportResources; }
        }

        public override string Category
        {
            get { return "SportResources"; }
        }

        public StorableType StorableType { get; private set; }

        public Sprite Icon { get; protected set; }

        public int Count
        {
            get { return Storage.GetResourcesCount(StorableType); }
        }

        public string SkipContextTag => $"SportResource_{Name}";

        public SkipMode SkipMode => Timer == null
            ? SkipMode.Disabled
            : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

        public ISkipSettings SkipSettings
        {
            get => customSkipSettings ?? ShoppingProvider.SportResourceItemSkipSettings;
            set => customSkipSettings = value;
        }

        /// <summary>
        /// Derived from the injected clock plus the remaining seconds, so it is recomputed on every
        /// read rather than stored.
        /// </summary>
        public DateTime EndTime => Timer == null ? System.DateTime.MinValue : (DateTime.UtcNow + TimeSpan.FromSeconds(Timer.SecondsToFinish));

        public float TotalTime => Timer?.SecondsTotal ?? 0;

        public float TimeLeft => Timer?.SecondsToFinish ?? 0;

        public Cost SkipCost => Timer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

        /// <summary>
        /// Not cached: each access asks the provider, so a timer removed after a skip is seen at
        /// once.
        /// </summary>
        private TimerFloat Timer => ShoppingProvider.GetTimerForItem(this);

        public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
        {
            // The timer is read once, so the same instance is fast-forwarded even if the
            // provider's entry changes during the await.
            var timer = Timer;
            if (timer == null)
            {
                return SkipResult.Failed;
            }

            var settings = customSettings ?? SkipSettings;
            // Remaining time is captured before the await and used both for the strategy call and
            // for the fast-forward amount.
            var totalTime = TimeLeft;
            var result = await SkipStrategy.TrySkipAsync(settings, totalTime, (this as ISkippable).SkipContextTag);

            switch (result)
            {
                case SkipResult.Failed:
                    Debug.LogWarning($"{(this as ISkippable).SkipContextTag} skipping not allowed!");
                    return SkipResult.Failed;

                case SkipResult.Skipped:
                    ShoppingProvider.RemoveTimerForItem(this);
                    break;

                case SkipResult.TimeReduced:
                    // Advances by a fraction of the remaining time: a skip ratio of 0.5 with 120
                    // seconds left moves the timer 60 seconds on.
                    timer.FastForward(settings.SkipRatio * totalTime);
                    break;
            }

            return result;
        }

        public static SportResourceShopItem Prepare(SportResourceConfig tableItem)
        {
            var item = new SportResourceShopItem();
            {
                item.Name = Loc.Get(tableItem.Name);
                item.StorableType = tableItem.Id;
                // The icon comes from the storable type, not from the table row.
                item.Icon = Storable.GetIcon(tableItem.Id);
                item.Price = new ItemPrice(tableItem.PriceConfig);
            }
            return item;
        }

        /// <summary>
        /// Derived from the storable type on each read.
        /// </summary>
        public override string Name => Storable.Name(StorableType);

        public override Lock GetLock()
        {
            if (Price.Level > PlayerProfile.level)
            {
                return new LevelLock(Price.Level);
            }

            Data.Sport.SportExercise[] exercises = DataTables.instance.sportExercises;
            SportEquipConfig[] sportEquipments = DataTables.instance.sportEquipment;
            // An exercise counts only when it needs this resource and its equipment is in the
            // table. The first such exercise whose equipment needs a higher club expand level, and
            // for which a row with that level exists, decides the lock.
            foreach (var exercise in exercises)
            {
                if (exercise.needResource != StorableType)
                {
                    continue;
                }
                var equip = sportEquipments.FirstOrDefault(e => e.Id == exercise.equipmentId);
                if (equip == null)
                {
                    continue;
                }
                if (equip.RequiredUpgradeLevel > RoomManager.Get<SportClubRoom>().ExpandLevel)
                {
                    var requiredExpandLevel = equip.RequiredUpgradeLevel;
                    SportEquipConfig[] sportEquip = DataTables.instance.sportEquipment
                        .Where(e => e.RequiredUpgradeLevel == requiredExpandLevel)
                        .ToArray();
                    if (sportEquip.Any())
                    {
                        return new GymExpandLock(Loc.Get(sportEquip.First().RoomLocId));
                    }
                }
            }
            // A running restock timer locks the item only after the level and room checks pass, so
            // those locks take priority.
            if (Timer != null)
            {
                return new TimerLock(this);
            }
            return new NoLock();
        }
    }
}
