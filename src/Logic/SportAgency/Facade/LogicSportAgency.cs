/*
 * Runs the sport agency feature. It gates access on the SportClub room having been expanded and on
 * player level. It keeps a save model of sell slots, which hold club sportsmen put up for sale,
 * and buy slots, which hold generated sportsmen offered for purchase. It turns UI clicks into
 * wallet spends, rewards, sportsman creation or removal, and view updates. The save model comes
 * from Deserialize or is built by InitDefaultData, and most members read it without a null check,
 * so one of these must run first. A single coroutine waits on the buy-slot timer and regenerates
 * the offers, then OnPostLoad advances every timer by the time spent offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Data.SportAgency;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Rooms.Events;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using UnityEngine;
using PersonSportsman = GalraLio.MyGym.Logic.Persons.PersonSportsman;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.SportAgency.Facade
{
    public class LogicSportAgency : LogicComponent<PresentationSportAgency, LogicSportAgency>, IPersistent<SportAgencySaveModel>
    {
        #region inject
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IPersonManager PersonManager { get; set; }
        [Inject] public IRoomManager RoomManager { get; set; }
        [Inject] public IRewarder Rewarder { get; set; }
        [Inject] public IWallet Wallet { get; set; }
        [Inject] public LogicSportsmen LogicSportsmen { get; set; }
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public IEquipmentManager EquipmentManager { get; set; }
        #endregion

        #region fields
        /// <summary>
        /// Save model. It stays null until a save is deserialized or default data is created;
        /// Serialize returns it as is, null included.
        /// </summary>
        private SportAgencySaveModel data;
        /// <summary>
        /// Handle to the running TimerJob, kept so UpdateTimerCoroutine can stop it before starting
        /// a new one.
        /// </summary>
        IEnumerator timerCoroutine;
        #endregion

        #region feature lock status
        public CanUseFeatureResult CanUseMyFeature
        {
            get
            {
                // Checked before the level, so a club that was never expanded reports
                // DependencyLocked even when the player's level is high enough.
                if (RoomManager.Get<SportClubRoom>().ExpandLevel == 0)
                    return new CanUseFeatureResult(CanUseFeatureResult.ResultType.DependencyLocked);

                if (PlayerProfile.level < DataTables.instance.balanceData.Agency.startLevel)
                    return new CanUseFeatureResult(CanUseFeatureResult.ResultType.LockedNeededLevel, DataTables.instance.balanceData.Agency.startLevel);

                return new CanUseFeatureResult(CanUseFeatureResult.ResultType.CanUse);
            }
        }
        #endregion

        #region room events
        public event Action<Room> onRoomSizeUpdated;
        #endregion

        #region properties
        public int slotsSellAvailable { get { return GetSlotsSellAvailable(); } }
        public Cost unlockSlotCost { get; private set; }
        public TimerFloat timerBuySlots { get { return data.timerBuySlots; } }
        public List<SportAgencySellSlot> slotsSell { get { return data.slotsSell; } }
        public List<SportAgencyBuySlot> slotsBuy { get { return data.slotsBuy; } }

        public Priority LoadPriority
        {
            get
            {
                return Priority.Simple;
            }
        }
        #endregion

        #region BaseClasses
        protected override void Subscribe(PresentationSportAgency presentationAgency)
        {
            base.Subscribe(presentationAgency);
            // Unlocking a sell slot costs 20 bucks, and UnlockSell_Click uses this cost.
            unlockSlotCost = new Cost(Cost.CostType.BucksOnly, 20);
        }

        protected override void Start()
        {
            base.Start();
            // Subscribed here and removed in CleanUp, so the handlers fire only while the
            // component is between those two calls.
            StaticEvent<RoomSizeUpdatedEvent.Delegate, Room>.Event += OnRoomSizeUpdated;
            StaticEvent<LevelUpEvent.Delegate, int>.Event += OnLevelUp;
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            StaticEvent<RoomSizeUpdatedEvent.Delegate, Room>.Event -= OnRoomSizeUpdated;
            StaticEvent<LevelUpEvent.Delegate, int>.Event -= OnLevelUp;
        }

        private void OnLevelUp(int level)
        {
            // Creates the first data on the level-up that reaches the level carried by
            // CanUseMyFeature, but only if no save data exists, so existing slots are never
            // overwritten.
            if (data == null && CanUseMyFeature.Level <= level)
                InitDefaultData();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Counts the slots the UI should offer: every slot before the first locked one, plus that
        /// locked slot so it can be unlocked. For example, with [Sell, Empty, Locked, Locked] the
        /// first Locked slot is at index 2, so the result is 3. With no locked slot, the full count
        /// is returned.
        /// </summary>
        int GetSlotsSellAvailable()
        {
            for (int i = 0; i < data.slotsSell.Count; i++)
            {
                if (data.slotsSell[i].state == SportAgencySellSlot.State.Locked)
                {
                    return Mathf.Min(i + 1, data.slotsSell.Count);
                }
            }
            return data.slotsSell.Count;
        }
        #endregion

        #region methods
        // empty all free slots
        public void CleanUpSellSlots()
        {
            // Slots that are not free keep their state; only free ones are reset to Empty.
            foreach (SportAgencySellSlot slot in data.slotsSell)
                if (slot.isFree)
                    slot.state = SportAgencySellSlot.State.Empty;
        }

        public bool SendSportsmanToSlot(SportsmanType type)
        {
            foreach (SportAgencySellSlot slot in data.slotsSell)
            {
                if (slot.isFree)
                {
                    // Looks for a sportsman of the requested type in the SportClub who is Idle or
                    // ExerciseComplete. If none is found, the loop moves on to the next free slot
                    // and asks again, and the method returns false when the slots run out.
                    PersonSportsman sportsman = LogicSportsmen.GetSportsman(type, RoomType.SportClub, PersonState.Idle, PersonState.ExerciseComplete);
                    if (sportsman != null)
                    {
                        slot.sportsmanId = sportsman.id;
                        slot.state = SportAgencySellSlot.State.Sell;
                        slot.sportsmanType = sportsman.sportsmanType;
                        slot.name = sportsman.name;
                        return true;
                    }
                }
            }
            return false;
        }

        public void Sell_Click(int idx)
        {
            SportAgencySellSlot slot = data.slotsSell[idx];
            slot.Sell();
            presenter.DropSelection();
            // Removes one sportsman of the slot's type from the club once it is listed. The view
            // refresh is then sent through Coroutiner.DelayedInvoke with zero delay rather than
            // called straight away.
            LogicSportsmen.RemoveSportsmen(slot.sportsmanType, 1, new MoneyInfo("SportAgency", slot.sportsmanType.ToString()));

            Coroutiner.DelayedInvoke(presenter.UpdateView, 0);
        }

        public void UnlockSell_Click(int idx)
        {
            // Spending is done with spendBucksIfNecessary set to false, so the slot stays locked
            // when the unlock cost cannot be paid.
            if (PlayerProfile.SpendMoney(unlockSlotCost.ToItemPrice(), new MoneyInfo("SportAgency", "Unlock_Sell"), spendBucksIfNecessary: false))
            {
                SportAgencySellSlot slot = data.slotsSell[idx];
                slot.Unlock();
                presenter.UpdateView();
            }
        }

        public int SportsmanPrice(SportsmanType type)
        {
            // The sale price is 1.5 times the table coin value, rounded up. For example, 7 coins
            // gives 10.5, which becomes 11.
            return Mathf.CeilToInt(1.5f * DataTables.instance.sportsmen[type].coins);
        }

        public void SellClaim_Click(int idx)
        {
            SportAgencySellSlot slot = data.slotsSell[idx];
            int coins = SportsmanPrice(slot.sportsmanType);
            Rewarder.GiveReward(new CurrencyReward(coins.Of<Coins>(), new MoneyInfo("SportAgency", slot.sportsmanType.ToString())));
            // The reward is granted and the SellSportsman event raised before the slot is emptied,
            // because the price is read from the slot's sportsmanType.
            StaticEvent<SellSportsman.Delegate>.Send();

            slot.Empty();
            presenter.UpdateView();
        }

        public void SellTimeOut(int idx)
        {
            // A bad index is logged instead of thrown. On timeout the slot's timer is dropped and
            // the slot is marked complete, ready to claim.
            if (data.slotsSell.Count > idx)
            {
                SportAgencySellSlot slot = data.slotsSell[idx];
                slot.timer = null;
                slot.complete = true;
                presenter.UpdateView();
            }
            else
                Debug.LogError("SellTimeOut : wrong idx");

        }

        public void BuyTimeOut(int idx)
        {
            if (data.slotsBuy.Count > idx)
            {
                SportAgencyBuySlot slot = data.slotsBuy[idx];
                slot.isSold = false;
                // Rerolls only this slot, using the sportsman types the player's current level
                // allows.
                data.RandomizeBuySlot(idx, PersonManager.GenerateRandomName, GetAvailableToBuySportsmans());
                presenter.UpdateView();
            }
            else
                Debug.LogError("BuyTimeOut : wrong idx");
        }

        public void Buy_Click(int idx)
        {
            SportAgencyBuySlot slot = data.slotsBuy[idx];
            // When the club accepts no transfers, only a message is shown and nothing is spent.
            if (LogicSportsmen.acceptsTransfers)
            {
                if (PlayerProfile.CanSpend(slot.cost.ToItemPrice()))
                {
                    if (PlayerProfile.SpendMoney(slot.cost.ToItemPrice(), new MoneyInfo("SportAgency", slot.type.ToString())))
                    {
                        slot.isSold = true;
                        LogicSportsmen.CreateSportsman(slot.type, slot.gender, new MoneyInfo("SportAgency", "SportAgency"), slot.name);
                        StaticEvent<BuySportsman.Delegate>.Send();
                    }
                }
                else
                {
                    // The shortfall is the slot's coin cost minus the coins held. For example, a
                    // cost of 500 with 320 held gives 180. The callback calls Buy_Click again with
                    // the same index after the player buys coins with bucks.
                    Cost delta = new Cost { type = Cost.CostType.CoinsOnly, value = slot.cost.value - Wallet.GetAmountOf(CurrencyType.Coins) };
                    presenter.BuyCoinsForBucks(delta, new MoneyInfo("SportAgency", slot.type.ToString()), () => { this.Buy_Click(idx); });
                }
            }
            else presenter.CannotAddSportsmanMessage();
        }

        /// <summary>
        /// Empties a slot that is in the Sell state and pays a fixed 1000 coins; any other state is
        /// only logged. The view is refreshed in both cases.
        /// </summary>
        void SellFromSlot(SportAgencySellSlot slot)
        {
            if (slot.state == SportAgencySellSlot.State.Sell)
            {
                slot.Empty();
                Rewarder.GiveReward(new CurrencyReward(1000.Of<Coins>(), new MoneyInfo("SportAgency", "SportAgency")));
            }
            else
                Debug.LogError("trying to sell from wrong slot state");
            presenter.UpdateView();
        }

        public void RefreshBuySlots()
        {
            data.RefreshBuySlots(PersonManager.GenerateRandomName, GetAvailableToBuySportsmans());
        }

        void UpdateTimerCoroutine()
        {
            // Stops the previous job first, so at most one TimerJob runs at a time even though
            // Deserialize, InitDefaultData, OnPostLoad and TimerJob itself all call this.
            if (timerCoroutine != null)
            {
                Coroutiner.StopCoroutine(timerCoroutine);
                timerCoroutine = null;
            }

            timerCoroutine = TimerJob();
            Coroutiner.StartCoroutine(timerCoroutine);
        }

        /// <summary>
        /// Polls once per frame until the buy-slot timer is gone or has run out. It then
        /// regenerates the buy slots and starts a fresh job for the next cycle through
        /// UpdateTimerCoroutine.
        /// </summary>
        IEnumerator TimerJob()
        {
            while (timerBuySlots != null && timerBuySlots.SecondsToFinish > 0)
                yield return null;
            RefreshBuySlots();
            UpdateTimerCoroutine();
        }
        #endregion

        #region serialize
        public bool Deserialize(SportAgencySaveModel obj)
        {
            data = obj;

            // Started only when save data exists. Otherwise the timer starts once default data is
            // created.
            if (data != null)
                UpdateTimerCoroutine();

            // Returns false when there is no save model, which leaves creating defaults to
            // OnLoaded, OnPostLoad or OnLevelUp.
            return data != null;
        }

        public SportAgencySaveModel Serialize()
        {
            return data;
        }

        public void OnPreLoad()
        {

        }

        public void InitDefaultData()
        {
            if (data == null)
                data = new SportAgencySaveModel();

            data = new SportAgencySaveModel();
            // Fills the new model with default slots, drawing random names from PersonManager and
            // types from those currently available, then starts the buy-slot timer job.
            data.InitDefaultItems(PersonManager.GenerateRandomName, GetAvailableToBuySportsmans());

            UpdateTimerCoroutine();
        }

        public Dictionary<SportsmanType, SportsmanData> GetAvailableToBuySportsmans()
        {
            // Collects the distinct trainTo types of every exercise whose leverRequired is at or
            // below the player's level. Sportsman_0 is always added, and a duplicate does no harm
            // because the list is used only through Contains. The result is the sportsmen table
            // filtered to those types.
            List<SportsmanType> availableSportmanTypes = DataTables.instance.sportExercises.Where(e => e.leverRequired <= PlayerProfile.level).Select(e => e.trainTo).Distinct().ToList();
            availableSportmanTypes.Add(SportsmanType.Sportsman_0);
            var ret = DataTables.instance.sportsmen.Where(p => availableSportmanTypes.Contains(p.Key)).ToDictionary(i => i.Key, i => i.Value);
            return ret;
        }
        #endregion

        public bool isClubInEditMode { get { return EquipmentManager.isInEditMode; } }
        public bool isSportAgencyTutorialRunning { get { return LogicTutorial.IsTutorialRunning<SportAgencyTutorialSequence>(); } }

        #region ILoaded implementation
        public void OnLoaded(bool success)
        {
            if (success)
            {
                // Only when loading succeeded and the feature is open does missing data get
                // replaced with defaults.
                if (CanUseMyFeature.CanUse)
                {
                    if (data == null)
                    {
                        Debug.LogError("LogicSportAgency : loaded with success, but data not inited. Going to init right now");
                        InitDefaultData();
                    }
                }
            }
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            if (CanUseMyFeature.CanUse)
            {
                if (data != null)
                {
                    // Offline time is applied to the buy-slot timer and to every sell-slot timer,
                    // so sales and offers that expired while away finish on load.
                    float passedSeconds = (float)timePassedSinceSave.TotalSeconds;
                    if (timerBuySlots != null)
                        timerBuySlots.FastForward(passedSeconds);

                    foreach (SportAgencySellSlot item in data.slotsSell)
                    {
                        if (item.timer != null)
                            item.timer.FastForward(passedSeconds);
                    }

                    // Trims the buy slots to at most 4 by removing entries from the end.
                    while (slotsBuy.Count > 4)
                    {
                        slotsBuy.RemoveAt(slotsBuy.Count - 1);
                    }

                    UpdateTimerCoroutine();
                }
                else
                {
                    Debug.LogError("LogicSportAgency.OnPostLoad : data is NULL, creating default");
                    InitDefaultData();
                }
            }
        }

        public void OnLoadSkipped()
        {
            
        }
        #endregion

        #region room events
        void OnRoomSizeUpdated(Room room)
        {
            // Passes on only size changes of the SportClub room, and only when something has
            // subscribed.
            if (room.Type == RoomType.SportClub && onRoomSizeUpdated != null) onRoomSizeUpdated(room);
        }
        #endregion
    }
}
