/*
 * Runs the equipment of the player's own gym on top of the shared equipment base. A coroutine
 * polls every equipment's timer twice a second, and OnTimerComplete moves assembling equipment to
 * AssemblyComplete and repairing equipment to Idle. Buying goes through the explicit
 * IShopPurchaseProtocol members: InitPreview records the item, the presenter's callback supplies a
 * placement, and ConfirmPurchase pays, adds or unlocks the equipment and starts assembly.
 * itemToBuy, pendingPlacement and unlockingId together form the one purchase in progress, and
 * ResetPurchase clears them. Each state change updates the presentation, sends the static event
 * and the matching bridge event, and schedules a save.
 */
using System;
using System.Collections;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate.Events;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.Utils;
using UnityEngine;
using AssemblyCompleteEvent = GalraLio.MyGym.Logic.Estate.Events.EquipmentAssemblyCompleteEvent;
using AssemblyCompleteConfirmedEvent = GalraLio.MyGym.Logic.Estate.Events.EquipmentAssemblyCompleteConfirmedEvent;
using StartRepairEvent = GalraLio.MyGym.Logic.Estate.Events.EquipmentStartRepairEvent;

namespace GalraLio.MyGym.Logic.Estate.Facade
{
    /// <summary>
    /// The player's own gym. Buying (IShopPurchaseProtocol): the presenter lets the player place
    /// the new equipment (or shows the locked sport machine being unlocked), the price is paid on
    /// confirmation, and the equipment then assembles for the balance's assembly time (decor stands
    /// ready at once) until the player collects it. Editing moves or rotates a bought equipment or
    /// sells it for its price times the balance's sell multiplier. Upgrades pay the next level's
    /// price from the upgrade table. A broken equipment is repaired by selecting it; a friend's fix
    /// is collected from its icon. Timers advance by the offline time on load.
    /// </summary>
    public class LogicEquipmentManagerGame : LogicEquipmentManagerBase, IShopPurchaseProtocol<EstateShopItem>
    {
        /// <summary>
        /// Seconds between passes of TimersJob, so a finished timer is noticed up to 0.5 s after it
        /// ends.
        /// </summary>
        private const float TimersCheckRate = 0.5f;

        /// <summary>
        /// While set, a purchase is in progress: InitPreview and UnlockEquipmentRequest refuse to
        /// start another one until ResetPurchase clears it.
        /// </summary>
        private EstateShopItem itemToBuy;
        /// <summary>
        /// Filled by the presenter's preview callback; a new equipment is only added at this
        /// position and heading once it is valid.
        /// </summary>
        private EquipmentPlacement pendingPlacement;
        /// <summary>
        /// Set only when a sport machine is bought, to the locked static equipment that the
        /// purchase unlocks instead of adding a new one.
        /// </summary>
        private int unlockingId = EquipmentData.InvalidId;
        /// <summary>
        /// Kept so that CleanUp can stop the same coroutine that Start began.
        /// </summary>
        private IEnumerator timersJob;

        #region Bridge events (to the presenter)

        /// <summary>
        /// Arguments are the equipment id and whether it can be sold; the id is InvalidId when edit
        /// mode ends.
        /// </summary>
        public event Action<int, bool> SetEditModeEvent;
        /// <summary>
        /// Arguments are the equipment id and whether the assembly timer was skipped.
        /// </summary>
        public event Action<int, bool> EquipmentAssemblyCompleteEvent;
        public event Action<int> EquipmentAssemblyCompleteConfirmedEvent;
        public event Action<int> EquipmentStartRepairEvent;

        #endregion

        [Inject] public IPersonManager PersonManager { get; set; }
        [Inject] public ItemBought ItemBought { get; set; }
        [Inject] public EquipDecorBought EquipDecorBought { get; set; }

        protected override void Start()
        {
            base.Start();
            // The enumerator is created once and stored, because StopCoroutine in CleanUp needs
            // this same instance.
            timersJob = TimersJob();
            Coroutiner.StartCoroutine(timersJob);
            // An equipment that breaks in use shows its broken icon.
            EquipmentRepairRequiredEvent.Event += UpdatePresentation;
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            // Pairs with the subscription in Start, so a cleaned-up manager no longer reacts to
            // broken equipment.
            EquipmentRepairRequiredEvent.Event -= UpdatePresentation;
            if (timersJob != null)
            {
                Coroutiner.StopCoroutine(timersJob);
                timersJob = null;
            }
        }

        private IEnumerator TimersJob()
        {
            while (true)
            {
                // Iterates over a copy of the values, so equipment added or removed while timers
                // are checked does not break the loop; such changes are seen on the next pass.
                foreach (var eq in equipments.Values.ToList())
                {
                    eq.CheckTimer();
                }

                yield return new WaitForSeconds(TimersCheckRate);
            }
        }

        /// <summary>
        /// After loading, gives each equipment with a running timer the skip settings for its kind
        /// of timer, then advances it by the offline time; a 90-second absence, for example, passes
        /// 90f to FastForward.
        /// </summary>
        public override void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            base.OnPostLoad(timePassedSinceSave, loadTimeUTC);
            foreach (var eq in equipments.Values)
            {
                if (eq.state == EquipmentState.Assembling)
                {
                    eq.DefaultSkipSettings = AssemblySkipSettings;
                }
                else if (eq.state == EquipmentState.Repairing)
                {
                    eq.DefaultSkipSettings = RepairSkipSettings;
                }

                // Runs for every equipment, not only those in Assembling or Repairing.
                eq.FastForward((float)timePassedSinceSave.TotalSeconds);
            }
        }

        #region Assembly and repair

        private void StartAssembly(Equipment eq)
        {
            // The duration comes from the balance table, and skipping is priced with
            // AssemblySkipSettings.
            eq.StartTimer(EquipmentState.Assembling, DataTables.instance.balanceData.Equipment.assemblyDuration, AssemblySkipSettings);
            EquipmentAssemblyStartEvent.Send(eq);
        }

        /// <summary>
        /// skipped is passed unchanged to the assembly events, so listeners can tell a skipped
        /// timer from one that ran out. In any other state the timer is only stopped and a save is
        /// scheduled.
        /// </summary>
        protected override void OnTimerComplete(Equipment eq, bool skipped)
        {
            eq.StopTimer();
            switch (eq.state)
            {
                case EquipmentState.Assembling:
                    eq.SetState(EquipmentState.AssemblyComplete);
                    UpdatePresentation(eq);
                    AssemblyCompleteEvent.Send(eq, skipped);
                    EquipmentAssemblyCompleteEvent?.Invoke(eq.id, skipped);
                    break;

                case EquipmentState.Repairing:
                    // Usage is cleared before the equipment goes back to Idle, so a repaired
                    // equipment starts fresh.
                    eq.ResetUsage();
                    eq.SetState(EquipmentState.Idle);
                    UpdatePresentation(eq);
                    EquipmentEndRepairEvent.Send(eq);
                    break;
            }

            ScheduleSave(ScheduledSaveType.SaveSoon);
        }

        /// <summary>
        /// Only equipment in AssemblyComplete can be confirmed, so a repeated or stale request
        /// returns without effect.
        /// </summary>
        public override void ConfirmAssemblyCompleteRequest(int id)
        {
            var eq = FindEquipment(id);
            if (eq == null || eq.state != EquipmentState.AssemblyComplete)
            {
                return;
            }

            eq.SetState(EquipmentState.Idle);
            UpdatePresentation(eq);
            AssemblyCompleteConfirmedEvent.Send(eq);
            EquipmentAssemblyCompleteConfirmedEvent?.Invoke(id);
            ScheduleSave();
        }

        /// <summary>
        /// Selecting a broken equipment starts its repair.
        /// </summary>
        protected override void OnSelected(Equipment eq)
        {
            // Both Broken and BrokenHelpRequested start a repair. BrokenHelpReceived does not; it
            // is finished through ConfirmEquipmentFixing.
            if (eq.state == EquipmentState.Broken || eq.state == EquipmentState.BrokenHelpRequested)
            {
                eq.StartTimer(EquipmentState.Repairing, DataTables.instance.balanceData.Equipment.repairDuration, RepairSkipSettings);
                UpdatePresentation(eq);
                StartRepairEvent.Send(eq);
                EquipmentStartRepairEvent?.Invoke(eq.id);
                ScheduleSave();
            }
        }

        /// <summary>
        /// Stores the friend's message and switches to BrokenHelpReceived so the icon can be
        /// collected. No timer starts and no save is scheduled here.
        /// </summary>
        public override void OnEquipmentFixedByFriend(EquipmentFixedMessage message)
        {
            var eq = FindEquipment(message.EquipmentId);
            if (eq == null || !eq.isBroken)
            {
                return;
            }

            eq.LatestFixedMessage = message;
            eq.SetState(EquipmentState.BrokenHelpReceived);
            UpdatePresentation(eq);
        }

        /// <summary>
        /// Ends the repair in the same way a finished repair timer does, but with no timer, and
        /// only from BrokenHelpReceived.
        /// </summary>
        public override void ConfirmEquipmentFixing(int id)
        {
            var eq = FindEquipment(id);
            if (eq == null || eq.state != EquipmentState.BrokenHelpReceived)
            {
                return;
            }

            eq.ResetUsage();
            eq.SetState(EquipmentState.Idle);
            UpdatePresentation(eq);
            EquipmentEndRepairEvent.Send(eq);
            ScheduleSave();
        }

        #endregion

        #region Use

        public override void UseEquipmentRequest(int equipmentId, int characterId, int exerciseIndex)
        {
            var eq = FindEquipment(equipmentId);
            var person = PersonManager.GetPerson(characterId);
            // The index must fall inside the estate's exercise list; with three exercises, for
            // example, only 0 to 2 pass.
            if (eq == null || person == null || exerciseIndex < 0 || exerciseIndex >= eq.estateType.exercises.Length)
            {
                return;
            }

            var exercise = eq.estateType.exercises[exerciseIndex];
            // A null entry in the exercise list is ignored without any message.
            if (exercise != null)
            {
                person.TryToUseEquipment(eq, exercise, ExerciseInitiator.Player);
            }
        }

        #endregion

        #region Edit, sell

        public override bool IsEditableEquipment(int id)
        {
            var eq = FindEquipment(id);
            // Editing needs the global edit switch to be on and an equipment that is not static,
            // not in use and not still a shop preview.
            return eq != null && canEditEquip && !eq.isStatic && !eq.isOccupied &&
                   eq.state != EquipmentState.ShopMode;
        }

        /// <summary>
        /// InvalidId ends editing and keeps where the presenter left the equipment.
        /// </summary>
        public override bool EditEquipmentRequest(int id)
        {
            // Leaving edit mode commits where the presenter left the equipment, and only if that
            // placement is valid; otherwise the equipment keeps its earlier placement.
            if (id == EquipmentData.InvalidId)
            {
                if (editingId == EquipmentData.InvalidId)
                {
                    return false;
                }

                var edited = FindEquipment(editingId);
                // presenter may be null, in which case no placement is read and nothing moves.
                var placement = presenter?.GetEquipmentPlacement(editingId);
                if (edited != null && placement != null && placement.IsValid())
                {
                    edited.SetPlacement(placement.Position, placement.Heading);
                }

                editingId = EquipmentData.InvalidId;
                // edited can be null here, and the event is still sent with it.
                EquipmentEditModeEvent.Send(edited, false);
                SetEditModeEvent?.Invoke(EquipmentData.InvalidId, false);
                ScheduleSave();
                return true;
            }

            // Refuses equipment that cannot be edited and the equipment already being edited.
            // Choosing another equipment replaces editingId.
            if (!IsEditableEquipment(id) || editingId == id)
            {
                return false;
            }

            // Any selection is cleared before edit mode starts.
            SelectEquipmentRequest(EquipmentData.InvalidId);
            editingId = id;
            // Selling is offered only when GetSellPrice returns a price.
            bool canSell = GetSellPrice(id) != null;
            EquipmentEditModeEvent.Send(FindEquipment(id), canSell);
            SetEditModeEvent?.Invoke(id, canSell);
            return true;
        }

        /// <summary>
        /// The coins of the estate's shop price times the sell multiplier, rounded down; null for
        /// static equipment and for estates bought without coins.
        /// </summary>
        public override ICurrency GetSellPrice(int id)
        {
            var eq = FindEquipment(id);
            // Only the coin part of the shop price counts. With a price of 999 coins and a
            // multiplier of 0.5, for example, 499.5 is floored to 499 coins.
            var coins = eq?.estateType.price?.Coins();
            if (eq == null || eq.isStatic || coins == null)
            {
                return null;
            }

            return Mathf.FloorToInt(coins.Amount * DataTables.instance.balanceData.Equipment.sellMultiplier).Of<Coins>();
        }

        /// <summary>
        /// Sells the equipment that is currently being edited and does nothing when none is, or
        /// when it has no sell price.
        /// </summary>
        public override void SellEditedEquipment()
        {
            var eq = FindEquipment(editingId);
            var sellPrice = GetSellPrice(editingId);
            if (eq == null || sellPrice == null)
            {
                return;
            }

            // Edit mode is ended before the equipment is removed, which commits its placement and
            // resets editingId.
            EditEquipmentRequest(EquipmentData.InvalidId);
            Remove(eq);
            PlayerProfile.AddPriceAsReward(new ItemPrice(sellPrice), new MoneyInfo("Sell", eq.estateType.locNameId), false);
            Analytics.GameEvent("EquipmentSold", new GameEventParam("Equipment", eq.estateType.locNameId));
            ScheduleSave();
        }

        #endregion

        #region Upgrade

        public override bool UpgradeEquipment(int id, bool withBucks = false)
        {
            // Only the availability state and the next level's info are used; both must allow the
            // upgrade.
            var state = GetEquipmentUpgradeInfo(id, out _, out var nextLevelInfo);
            if (state != UpgradeAvailabilityState.EquipmentAvailable || nextLevelInfo == null)
            {
                return false;
            }

            var eq = FindEquipment(id);
            // Going from level 2 to level 3, for example, records the money spent as "<locNameId>
            // 3".
            int newLevel = eq.upgradeLevel + 1;
            // withBucks is passed through to SpendMoney. When payment fails, nothing changes.
            if (!PlayerProfile.SpendMoney(nextLevelInfo.Price, new MoneyInfo("EquipmentUpgrade", $"{eq.estateType.locNameId} {newLevel}"), withBucks))
            {
                return false;
            }

            eq.SetUpgradeLevel(newLevel);
            UpdatePresentation(eq);
            EquipmentUpgradedEvent.Send(eq, newLevel);

            // Selected again so the HUD shows the new level.
            if (selectedId == id)
            {
                SelectEquipmentRequest(EquipmentData.InvalidId);
                SelectEquipmentRequest(id);
            }

            ScheduleSave();
            return true;
        }

        #endregion

        #region Buying

        EstateShopItem IShopPurchaseProtocol<EstateShopItem>.ItemToBuy => itemToBuy;

        /// <summary>
        /// Tapping a locked static equipment offers it in the shop way: preview, then pay.
        /// </summary>
        public override void UnlockEquipmentRequest(int id)
        {
            // Does nothing unless the equipment is locked and no purchase is already in progress.
            var eq = FindEquipment(id);
            if (eq == null || !eq.isLocked || itemToBuy != null)
            {
                return;
            }

            // The shop item is looked up by the estate type id, so a locked equipment with no shop
            // entry cannot be unlocked this way.
            var shopItem = FindShopItem(eq.estateType.id);
            if (shopItem == null)
            {
                return;
            }

            var protocol = (IShopPurchaseProtocol<EstateShopItem>)this;
            // When the player accepts, the purchase is confirmed. If the player declines or
            // ConfirmPurchase fails (for example, when it cannot be paid for), the purchase is
            // cancelled, which also closes the preview.
            protocol.InitPreview(shopItem, accepted =>
            {
                if (!accepted || !protocol.ConfirmPurchase())
                {
                    protocol.CancelPurchase();
                }
            });
        }

        private EstateShopItem FindShopItem(int estateTypeId)
        {
            var shopping = Binder.GetInstance<ShoppingProvider>();
            // Returns null when there is no default shop or no item whose id equals the estate
            // type id.
            return shopping.DefaultShop?.GetItems<EstateShopItem>().FirstOrDefault(item => item.Id == estateTypeId);
        }

        bool IShopPurchaseProtocol<EstateShopItem>.InitPreview(EstateShopItem item, Action<bool> onPreviewFinished)
        {
            // Every refusal still calls onPreviewFinished with false, so the caller always gets an
            // answer.
            if (itemToBuy != null || presenter == null || item == null)
            {
                onPreviewFinished?.Invoke(false);
                return false;
            }

            IEquipmentInfo previewInfo;
            if (item.Type == ShopItemType.SportEquipment)
            {
                // A sport machine is never placed anew. The first available locked static
                // equipment of this type in the sport club is previewed and later unlocked, and
                // the purchase is refused when there is none.
                var staticId = FindAvailableLockedStaticEquipment(RoomType.SportClub, item.Id);
                if (!staticId.HasValue)
                {
                    onPreviewFinished?.Invoke(false);
                    return false;
                }

                unlockingId = staticId.Value;
                previewInfo = FindEquipment(unlockingId);
            }
            else
            {
                // Any other item is previewed as a new, not-yet-existing equipment in the club.
                previewInfo = new EquipmentPreview(item.Estate, RoomType.Club);
            }

            // The purchase state is set before the presenter is asked, so the placement callback
            // and ConfirmPurchase find it in place.
            itemToBuy = item;
            pendingPlacement = null;
            bool started = presenter.EquipmentStartPreviewModeRequest(previewInfo, placement =>
            {
                pendingPlacement = placement;
                // A null placement means the player declined the preview.
                onPreviewFinished?.Invoke(placement != null);
            });

            if (!started)
            {
                // If the presenter could not start the preview, the purchase state is cleared and
                // the caller is told it failed.
                ResetPurchase();
                onPreviewFinished?.Invoke(false);
            }

            return started;
        }

        /// <summary>
        /// False, with the preview kept open, when the player cannot pay the price.
        /// </summary>
        bool IShopPurchaseProtocol<EstateShopItem>.ConfirmPurchase()
        {
            var item = itemToBuy;
            if (item == null)
            {
                return false;
            }

            // Unlocking needs no placement, because the equipment already stands in the room.
            bool unlocking = unlockingId != EquipmentData.InvalidId;
            if (!unlocking && (pendingPlacement == null || !pendingPlacement.IsValid()))
            {
                return false;
            }

            // Payment comes before any change. If it fails, false is returned, the preview stays
            // open and the purchase state is kept.
            if (!PlayerProfile.SpendMoney(item.Price, new MoneyInfo(item.Category, item.Estate.locNameId)))
            {
                return false;
            }

            presenter?.EquipmentEndPreviewModeRequest();

            Equipment eq;
            if (unlocking)
            {
                eq = FindEquipment(unlockingId);
                StartAssembly(eq);
                UpdatePresentation(eq);
            }
            else
            {
                // Decor is added as Idle and stands ready at once. Anything else is added in
                // ShopMode and moved into assembly by StartAssembly just below.
                eq = Add(new EquipmentData
                {
                    estateType = item.Estate,
                    roomName = RoomType.Club,
                    position = pendingPlacement.Position,
                    heading = pendingPlacement.Heading,
                    state = item.Estate.itemType == EstateType.Subtype.Decor ? EquipmentState.Idle : EquipmentState.ShopMode
                });

                if (item.Estate.itemType != EstateType.Subtype.Decor)
                {
                    StartAssembly(eq);
                    UpdatePresentation(eq);
                }
            }

            // The purchase state is cleared before the notifications, so a listener that starts
            // another purchase is not blocked by the itemToBuy guard.
            ResetPurchase();
            item.OnItemBought();
            ItemBought.Dispatch(item);
            // EquipDecorBought is sent for decor and for other equipment alike.
            EquipDecorBought.Dispatch(eq);
            StaticEvent<EquipDecorPurchase.Delegate, EstateType>.Send(item.Estate);
            Analytics.GameEvent("EquipmentBought", new GameEventParam("Equipment", item.Estate.locNameId));
            ScheduleSave();
            return true;
        }

        void IShopPurchaseProtocol<EstateShopItem>.CancelPurchase()
        {
            // Without a purchase in progress, the preview is left as it is.
            if (itemToBuy == null)
            {
                return;
            }

            presenter?.EquipmentEndPreviewModeRequest();
            ResetPurchase();
        }

        void IShopPurchaseProtocol<EstateShopItem>.RestoreOwnedItem(EstateShopItem item)
        {
            // Always refuses and only logs an error.
            Debug.LogError("Estate shop items are not store products and cannot be restored.");
        }

        /// <summary>
        /// Clears all three fields of the purchase in progress together, so none is left over from
        /// an earlier purchase.
        /// </summary>
        private void ResetPurchase()
        {
            itemToBuy = null;
            pendingPlacement = null;
            unlockingId = EquipmentData.InvalidId;
        }

        #endregion

        /// <summary>
        /// What the presenter is shown of an equipment being placed before it is bought.
        /// </summary>
        private class EquipmentPreview : IEquipmentInfo
        {
            /// <summary>
            /// Gives the preview fixed values: InvalidId, ShopMode, level 0, not locked or static,
            /// and no skippable timer or fixed message.
            /// </summary>
            public EquipmentPreview(EstateType estateType, RoomType roomName)
            {
                this.estateType = estateType;
                this.roomName = roomName;
            }

            public int id => EquipmentData.InvalidId;
            public EstateType estateType { get; }
            public RoomType roomName { get; }
            public EquipmentState state => EquipmentState.ShopMode;
            public int upgradeLevel => 0;
            public bool isLocked => false;
            public bool isStatic => false;
            public string staticEquipmentName => null;
            public ISkippable Skippable => null;
            public EquipmentFixedMessage LatestFixedMessage => null;
        }
    }
}
