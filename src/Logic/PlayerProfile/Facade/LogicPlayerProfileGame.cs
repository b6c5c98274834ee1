/*
 * Game-side player profile logic. It builds per-level rewards from data tables, grants experience,
 * fit points and resources, checks and performs spending across wallet currencies and storage
 * resources, and confirms in-app purchases through a transactional save. SpendMoney runs CanSpend
 * first, then pays resources, then each currency; when allowed, shortfalls in a non-FitBucks
 * currency or in resources are covered with FitBucks. Most changes end by sending the static
 * PlayerProfileUpdatedEvent, which this class also listens for and forwards via
 * SendPlayerProfileUpdatedEvent. Listeners are attached in PreStart and Start and detached in
 * CleanUp, and a pause requests an immediate save.
 */
namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MyGym.Core.Advertisements;
    using MyGym.Core.Analytics;
    using MyGym.Core.EventSystem;
    using MyGym.Core.Network;
    using Core.Saves;
    using MyGym.Core.Social;
    using Data;
    using Data.PlayerProfile;
    using Events;
    using Logic.Quests.Facade;
    using Rewards;
    using Rewards.Types;
    using Serialization;
    using Shop.Facade;
    using Shop.Items;
    using MyGym.Core.Strange.Signals;
    using UnityEngine;
    using Currencies;
    using Storables;
    using Utils;

    public class LogicPlayerProfileGame : LogicPlayerProfileBase
    {
        [Inject] public ApplicationPausedSignal ApplicationPausedSignal { get; set; }
        [Inject] public ISocialManager SocialManager { get; set; }
        [Inject] public TransactionalSaveRequested TransactionalSaveRequested { get; set; }
        [Inject] public IRewarder Rewarder { get; set; }
        [Inject] public IServerApi ServerApi { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public InAppTransactionSuccessful InAppTransactionSuccessful { get; set; }

        /// <summary>
        /// One reward per player level, filled in PreStart in the order of
        /// DataTables.instance.playerLevels.
        /// </summary>
        protected Cost[] levelUpsReward;

        /// <summary>
        /// Level 1 reads index 0 and level 3 reads index 2; PreStart must have built the array
        /// before this is read.
        /// </summary>
        public override Cost levelUpReward => levelUpsReward[persistentData.data.level - 1];

        public override bool alreadyRateUs
        {
            get => persistentData.data.alreadyRateUs;
            set => persistentData.data.alreadyRateUs = value;
        }

        protected override void PreStart()
        {
            base.PreStart();
            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Event += OnPlayerProfileUpdatedEvent;

            // Each row's reward becomes cost.value; the row is then read again by index for its
            // two resource slots.
            var levelRewards = DataTables.instance.playerLevels.Select(x => x.reward).ToArray();
            levelUpsReward = new Cost[levelRewards.Length];

            for (int i = 0; i < levelRewards.Length; ++i)
            {
                var data = DataTables.instance.playerLevels[i];

                levelUpsReward[i] = new Cost();
                var cost = levelUpsReward[i];
                cost.value = levelRewards[i];

                // A slot adds one unit only when it names an active storable; inactive slots are
                // skipped.
                var storable = Storable.AsStorableType(data.resource_1);
                if (storable.IsActive)
                    cost.AddResource(storable, 1);

                storable = Storable.AsStorableType(data.resource_2);
                if (storable.IsActive)
                    cost.AddResource(storable, 1);

                // Any granted resource turns the reward into resources plus coins; otherwise it pays coins only.
                cost.type = cost.resources.Count > 0 ? Cost.CostType.ResourcesAndCoins : Cost.CostType.CoinsOnly;
            }
        }

        protected override void Start()
        {
            base.Start();
            // Removed again in CleanUp, alongside the static event subscribed in PreStart.
            ApplicationPausedSignal.AddListener(OnApplicationPausedSignal);
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            ApplicationPausedSignal.RemoveListener(OnApplicationPausedSignal);
            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Event -= OnPlayerProfileUpdatedEvent;
        }

        [Obsolete]
        public override void AddPriceAsReward(ItemPrice price, MoneyInfo info, bool forceResourceAdd, bool fx = false)
        {
            // Each currency and each resource of the price becomes its own reward option, and all
            // are handed to the rewarder in one call; with fx false, explosion and particle
            // positions are cleared.
            var options = new List<RewardOptions>();
            foreach (var currency in price.Currencies)
            {
                var option = new RewardOptions {Reward = new CurrencyReward(currency, info)};
                if (!fx)
                {
                    option.Explosion = OptionalPosition.Empty;
                    option.Particles = OptionalPosition.Empty;
                }

                options.Add(option);
            }

            foreach (var resource in price.Resources)
            {
                var option = new RewardOptions {Reward = new ResourcesReward(resource.Type, resource.Amount, info, forceResourceAdd)};
                if (!fx)
                {
                    option.Explosion = OptionalPosition.Empty;
                    option.Particles = OptionalPosition.Empty;
                }

                options.Add(option);
            }

            // An empty price gives the rewarder nothing.
            if (options.Any())
            {
                Rewarder.GiveRewards(options);
            }
        }

        public override void AddResource(StorableType type, int value, MoneyInfo info, bool force)
        {
            // Unknown types are logged and dropped before storage is touched, and no profile event
            // is sent.
            if (type.IsUnknown) {
                Debug.LogError("Can't add resource None");
                return;
            }

            Storage.AddResource(type, value, force, info);
            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
        }

        public override void AddExperience(int exp)
        {
            // Non-positive gains and gains at the table's maximum level are ignored entirely,
            // including the update event.
            if (exp <= 0 || level >= expLevels.MaxLevel)
            {
                return;
            }

            experience += exp;
            var prevLevel = persistentData.data.level;
            // The level is recomputed from total experience, so one large gain can cross several
            // levels, yet the level-up event and OnLevelChanged run once per call.
            var curLevel = expLevels.GetLevelByTable(persistentData.data.experience);

            if (curLevel > prevLevel)
            {
                level = curLevel;
                SendLevelUpEvent();
                OnLevelChanged();
            }

            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
        }

        public override void AddFitPoints(int points)
        {
            // Each change saves, updates listeners and reports the total, not the increment, to
            // networks; ReportScore schedules one more same-frame save.
            fitPoints += points;
            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
            ReportScore();
        }

        public void ReportScore()
        {
            var id = "LEADERBOARD_ID_PLACEHOLDER";
            foreach (var network in SocialManager.GetAll(
                network => network.SupportsScores, true))
            {
                network.ReportScore(fitPoints, id);
            }

            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public override bool CanSpend(ItemPrice cost, bool forceFitBucks = false)
        {
            // A FitBucks-only price has nothing to convert, so forceFitBucks is refused with an
            // error log.
            if (cost.IsBucksOnly())
            {
                if (forceFitBucks)
                {
                    Debug.LogError("Can't user forceFitBucks == true for Cost.CostType.BucksOnly");
                    return false;
                }
            }

            var costHelper = Storage;
            // With forceFitBucks, the FitBucks figure from GetExtraBucksPrice is compared with the
            // FitBucks balance, and the per-currency and resource checks below are skipped.
            if (forceFitBucks)
            {
                var requiredFitBucks = costHelper.GetExtraBucksPrice(cost, null, true).value;
                return requiredFitBucks <= Wallet.GetAmountOf(CurrencyType.FitBucks);
            }

            // Otherwise every currency must be affordable on its own before storage is asked to
            // cover all resources.
            if (cost.Currencies.Any(currency => !Wallet.CanSpend(currency)))
            {
                return false;
            }

            // ToDictionary throws if two resources share a type.
            var resourcesPrice = cost.Resources.ToDictionary(resource => resource.Type, resource => resource.Amount);
            return costHelper.CanSpendResources(resourcesPrice);
        }

        public override bool SpendMoney(ItemPrice price, MoneyInfo info, bool spendBucksIfNecessary = false)
        {
            // Fails with a not-enough-money event before anything is spent.
            if (!CanSpend(price, spendBucksIfNecessary))
            {
                SendNotEnoughMoneyEvent(price, spendBucksIfNecessary);
                return false;
            }

            // Resources go first, then each currency; once CanSpend has passed, true is returned
            // whatever these helpers return.
            if (price.Resources.Any())
            {
                SpendResources(price.Resources, spendBucksIfNecessary, info);
            }

            if (price.Currencies.Any())
            {
                foreach (var currency in price.Currencies)
                {
                    SpendCurrency(currency, info, spendBucksIfNecessary);
                }
            }


            return true;
        }

        public override async Task<bool> PurchaseInAppTransactionAsync(InAppItem item)
        {
            // The purchase is dispatched, then a transactional save is requested and awaited; if
            // that save fails, the item is rolled back and false is returned.
            var transaction = new Transaction();
            InAppTransactionSuccessful.Dispatch(item);
            TransactionalSaveRequested.Dispatch(transaction);
            await transaction.Wait();
            if (!transaction.IsSuccessful)
            {
                item.Rollback();
                return false;
            }

            return true;
        }

        private void OnPlayerProfileUpdatedEvent()
        {
            SendPlayerProfileUpdatedEvent();
        }

        public override void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            base.OnPostLoad(timePassedSinceSave, loadTimeUTC);

            // Both the loaded and the skipped-load paths report the current level to analytics
            // after the base handling.
            Analytics.SetCurrentLevel(persistentData.data.level);
        }

        public override void OnLoadSkipped()
        {
            base.OnLoadSkipped();
            Analytics.SetCurrentLevel(persistentData.data.level);
        }

        private bool SpendCurrency(ICurrency currency, MoneyInfo info, bool spendBucksIfNecessary)
        {
            // Pays directly when the balance covers the amount.
            if (Wallet.CanSpend(currency))
            {
                Wallet.Spend(currency);
                StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
                Analytics.SpendMoneyEvent(currency.Type.ToString(), currency.Amount, info);
                return true;
            }

            // FitBucks have nothing to convert into, and without permission a shortfall simply
            // fails.
            if (currency.Type == CurrencyType.FitBucks || !spendBucksIfNecessary)
            {
                return false;
            }

            // Example: 100 coins owed with 60 held gives a 40-coin gap. ToFitBucks converts that
            // gap, which the recursive call pays as FitBucks, and then the 60 coins held are
            // spent, leaving 0 coins.
            var currencyAmount = Wallet.GetAmountOf(currency.Type);
            var resourceAmount = currency.Amount - currencyAmount;
            var requiredFitBucks = resourceAmount.Of(currency.Type).ToFitBucks();
            if (!SpendCurrency(requiredFitBucks, new MoneyInfo("Conversion", "Coins"), true))
            {
                return false;
            }

            // This spend sends no profile event or analytics of its own; the recursive FitBucks
            // payment already sent them.
            Wallet.Spend(currencyAmount.Of(currency.Type));
            return true;
        }

        private bool SpendResources(List<Resource> resources, bool spendBucksIfNecessary, MoneyInfo info)
        {
            // Filled by GetExtraBucksPrice; a type present here is passed as true to SpendResource
            // below.
            var resourcesForRemove = new Dictionary<StorableType, int>();
            var costHelper = Storage;
            var bucksOnlyCost = new ItemPrice {Resources = resources};
            var extraBucksPrice = costHelper.GetExtraBucksPrice(bucksOnlyCost, resourcesForRemove, false);
            // A shortage that needs extra FitBucks fails before spending anything when conversion
            // is not allowed.
            if (extraBucksPrice.value > 0 && !spendBucksIfNecessary)
            {
                return false;
            }

            // The FitBucks for the shortage are paid before any resource is taken, so a failed
            // FitBucks payment leaves storage untouched.
            if (extraBucksPrice.value > 0 &&
                !SpendCurrency(new FitBucks(extraBucksPrice.value), MoneyInfo.Empty, true))
            {
                return false;
            }

            foreach (var pair in resources)
            {
                // Each resource is spent at its full listed amount.
                Storage.SpendResource(pair.Type, MoneyInfo.Empty, pair.Amount, spendBucksIfNecessary,
                    resourcesForRemove.ContainsKey(pair.Type));
            }

            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
            StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
            return true;
        }

        private void OnLevelChanged()
        {
            // Refreshes equipment availability and daily quest counts for the new level, then
            // grants the level reward with forced resource adds and effects off, since fx defaults
            // to false.
            LogicQuests.exerciseEquipSelector.UpdateAvailability(level);
            LogicQuests.DailyQuests.UpdateItemsCount();
            AddPriceAsReward(levelUpReward.ToItemPrice(), new MoneyInfo("LevelUpReward", "Level " + level), true);
            Analytics.ProgressionEvent(persistentData.data.level);
            MyGym.Core.Advertisements.Advertisements.instance.SetupCurLevel(persistentData.data.level);
        }

        private void OnApplicationPausedSignal(bool paused)
        {
            // Only the pause transition requests an immediate save; resuming does nothing.
            if (paused)
            {
                SaveRequested.Dispatch(SaveType.Immediate);
            }
        }
    }
}
