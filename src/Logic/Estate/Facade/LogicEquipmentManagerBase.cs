/*
 * Keeps the gym's equipment in a dictionary keyed by id, and drives it through the save lifecycle
 * and the presenter. On each load, OnPreLoad clears everything. Then InitDefaultData or
 * Deserialize fills the dictionary, and OnLoaded or OnLoadSkipped finishes through
 * OnEquipmentLoaded, which sends a birth event per equipment and shows them all. The loaded and
 * shown flags make sure the presenter gets each equipment once, whether it subscribes before or
 * after loading. The game actions here are defaults that refuse or do nothing, and subclasses
 * override them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate.Events;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.Presentation.Facades.Interfaces;

namespace GalraLio.MyGym.Logic.Estate.Facade
{
    /// <summary>
    /// The equipment of the gym, loaded from and written to the "Equipment" save component, and
    /// its selection. The presenter shows every equipment (CreateEquipmentRequest) once both the
    /// presenter and the equipment are there, whichever comes first. Static equipment (placed in
    /// the scene) is made on a new game: a locked sport machine for every estate type of subtype
    /// Sport, an idle juice bar seat for every one of subtype Special; each is found in the scene
    /// by its name. The game manager adds buying, editing, selling, upgrades, assembly and
    /// repairs; the demo one only shows a visited gym.
    /// </summary>
    public abstract class LogicEquipmentManagerBase : LogicComponent<IPresentationEquipmentManager, ILogicEquipmentManager>,
        ILogicEquipmentManager, IPersistent<EquipmentSaveModel>
    {
        /// <summary>
        /// Ids are assigned as the highest key plus one, so they stay unique while an equipment is
        /// present; once the highest one is removed, its id can be given out again.
        /// </summary>
        protected readonly Dictionary<int, Equipment> equipments = new Dictionary<int, Equipment>();

        /// <summary>
        /// InvalidId means nothing is selected or being edited.
        /// </summary>
        protected int selectedId = EquipmentData.InvalidId;
        protected int editingId = EquipmentData.InvalidId;
        protected bool selectionEnabled = true;

        /// <summary>
        /// loaded is set only once a load has finished; shown is set once the presenter has
        /// received every equipment, and is cleared again when a presenter subscribes or leaves, or
        /// a new load starts.
        /// </summary>
        private bool loaded;
        private bool shown;
        /// <summary>
        /// Built from balance data the first time they are read, then kept for the manager's
        /// lifetime.
        /// </summary>
        private ISkipSettings assemblySkipSettings;
        private ISkipSettings repairSkipSettings;

        #region Bridge events (to the presenter)

        public event Action<int, IEquipmentInfo> EquipmentSelectedEvent;
        public event Action<int> EquipmentDeselectedEvent;

        #endregion

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IRoomManager RoomManager { get; set; }

        public Priority LoadPriority => Priority.High;

        /// <summary>
        /// Returns the live dictionary itself, not a copy.
        /// </summary>
        public Dictionary<int, Equipment> equipment => equipments;

        public int selectedEquipmentId => selectedId;

        public int editingEquipmentId => editingId;

        public bool isInEditMode => editingId != EquipmentData.InvalidId;

        public virtual bool canEditEquip { get; set; } = true;

        /// <summary>
        /// Read from the balance data on every access.
        /// </summary>
        public int maxSameEquipmentCount => DataTables.instance.balanceData.Equipment.maxSameEquipmentCount;

        public ISkipSettings AssemblySkipSettings => assemblySkipSettings ??
            (assemblySkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Equipment.assemblySkipSettings));

        public ISkipSettings RepairSkipSettings => repairSkipSettings ??
            (repairSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Equipment.repairSkipSettings));

        #region Presenter

        protected override void Subscribe(IPresentationEquipmentManager presenter)
        {
            base.Subscribe(presenter);
            // Clearing shown lets a new presenter receive everything. If loading has not finished,
            // ShowAll returns and OnEquipmentLoaded shows the equipment later.
            shown = false;
            ShowAll();
        }

        protected override void Unsubscribe(IPresentationEquipmentManager presenter)
        {
            base.Unsubscribe(presenter);
            shown = false;
        }

        /// <summary>
        /// Hands every equipment to the presenter once, when both are there.
        /// </summary>
        private void ShowAll()
        {
            // All three must hold: not yet shown, loading finished, and a presenter present.
            if (shown || !loaded || presenter == null)
            {
                return;
            }

            shown = true;
            foreach (var eq in equipments.Values)
            {
                presenter.CreateEquipmentRequest(eq, eq.placement);
            }
        }

        protected void UpdatePresentation(Equipment eq)
        {
            // Does nothing when no presenter is subscribed.
            presenter?.UpdateEquipmentRequest(eq.id);
        }

        #endregion

        #region Queries

        public Equipment FindEquipment(int id)
        {
            return equipments.TryGetValue(id, out var eq) ? eq : null;
        }

        public Equipment FindEquipmentById(int id)
        {
            return FindEquipment(id);
        }

        /// <summary>
        /// Picks the lowest id among the locked static machines of that room and type, or returns
        /// null when there are none.
        /// </summary>
        public int? FindAvailableLockedStaticEquipment(RoomType roomType, int estateTypeId)
        {
            var eq = equipments.Values
                .Where(e => e.isStatic && e.isLocked && e.roomName == roomType && e.estateType.id == estateTypeId)
                .OrderBy(e => e.id)
                .FirstOrDefault();
            return eq?.id;
        }

        public int FindStaticEquipmentInRoom(int equipmentId)
        {
            var eq = FindEquipment(equipmentId);
            // An id that is unknown or not static gives InvalidId.
            return eq != null && eq.isStatic ? eq.id : EquipmentData.InvalidId;
        }

        public int GetEquipmentsCount(int estateTypeId, EstateType.Subtype? subtype = null, RoomType? roomType = null,
            Func<Equipment, bool> filter = null, params EquipmentState[] states)
        {
            // A negative estateTypeId matches any type, and null or empty states match any state;
            // GetEquipmentsCount(5) counts every equipment of type 5.
            return equipments.Values.Count(e =>
                (estateTypeId < 0 || e.estateType.id == estateTypeId) &&
                (subtype == null || e.estateType.itemType == subtype.Value) &&
                (roomType == null || e.roomName == roomType.Value) &&
                (filter == null || filter(e)) &&
                (states == null || states.Length == 0 || states.Contains(e.state)));
        }

        /// <summary>
        /// Every bought equipment and decor of the club takes a square of floor that grows with its
        /// use radius ((radius + 1)^2 cells); one more fits while the total stays within the club's
        /// size in cells.
        /// </summary>
        public int SquareNeedForThis(int estateTypeId)
        {
            // An estate type missing from the tables needs no floor, so the result is 0.
            if (!DataTables.instance.estateTypes.TryGetValue(estateTypeId, out var estateType))
            {
                return 0;
            }

            // Only non-static equipment in the Club counts. For example, two bought machines of
            // radius 1 take 4 cells each, and a candidate of radius 0 adds 1, for a total of 9.
            int used = equipments.Values
                .Where(e => e.roomName == RoomType.Club && !e.isStatic)
                .Sum(e => AreaOf(e.estateType));
            return used + AreaOf(estateType);
        }

        public bool IsCanBuyThis(int estateTypeId)
        {
            // With that total of 9 and a club of 10 cells, 9 <= 10 and the purchase fits.
            return SquareNeedForThis(estateTypeId) <= RoomManager.Get(RoomType.Club).SizeInCells;
        }

        private static int AreaOf(EstateType estateType)
        {
            // A negative radius counts as 0, so the smallest area is 1 cell.
            int side = Math.Max(0, estateType.radius) + 1;
            return side * side;
        }

        public UpgradeAvailabilityState GetEquipmentUpgradeInfo(int id, out EquipmentUpgradeInfo currentLevelInfo, out EquipmentUpgradeInfo nextLevelInfo)
        {
            currentLevelInfo = null;
            nextLevelInfo = null;
            var eq = FindEquipment(id);
            var upgrades = DataTables.instance.equipmentUpgrades;
            if (eq == null || upgrades == null)
            {
                return UpgradeAvailabilityState.NA;
            }

            // Looks up the rows for the current level and the next one by (type id, level); either
            // may be missing.
            upgrades.TryGetValue(EquipmentUpgradeInfo.CreateKey(eq.estateType.id, eq.upgradeLevel), out currentLevelInfo);
            upgrades.TryGetValue(EquipmentUpgradeInfo.CreateKey(eq.estateType.id, eq.upgradeLevel + 1), out nextLevelInfo);

            // With neither level in the table, the type has no upgrades at all.
            if (currentLevelInfo == null && nextLevelInfo == null)
            {
                return UpgradeAvailabilityState.NA;
            }

            // A current level with no next level means the machine is fully upgraded.
            if (nextLevelInfo == null)
            {
                return UpgradeAvailabilityState.EquipmentFull;
            }

            // For example, with the next level's unlockLevel at 5 and the player at level 3, a
            // machine at level 0 gives FeatureAvailable, while one at level 1 gives
            // EquipmentLocked.
            if (PlayerProfile.level < nextLevelInfo.unlockLevel)
            {
                // Not upgraded yet: the upgrades are shown as coming; upgraded: the next level is
                // locked.
                return eq.upgradeLevel == 0 ? UpgradeAvailabilityState.FeatureAvailable : UpgradeAvailabilityState.EquipmentLocked;
            }

            return UpgradeAvailabilityState.EquipmentAvailable;
        }

        #endregion

        #region Selection

        public virtual void SelectEquipmentRequest(int id)
        {
            // Selecting the current selection again sends no events.
            if (id == selectedId)
            {
                return;
            }

            // While selection is disabled, new selections are refused but clearing with InvalidId
            // still works.
            if (id != EquipmentData.InvalidId && !selectionEnabled)
            {
                return;
            }

            int previous = selectedId;
            // Cleared before the deselect events, so listeners already see no selection.
            selectedId = EquipmentData.InvalidId;
            if (previous != EquipmentData.InvalidId)
            {
                EquipmentDeselectedEvent?.Invoke(previous);
                EquipmentSelectionEvent.Send(FindEquipment(previous), false);
            }

            var eq = FindEquipment(id);
            // An unknown id, including InvalidId, ends here with nothing selected, so it acts as a
            // deselect.
            if (eq == null)
            {
                return;
            }

            // The id is set before OnSelected and the events, so they all see the new selection.
            selectedId = id;
            OnSelected(eq);
            EquipmentSelectedEvent?.Invoke(id, eq);
            EquipmentSelectionEvent.Send(eq, true);
        }

        /// <summary>
        /// Called before listeners hear of the selection.
        /// </summary>
        protected virtual void OnSelected(Equipment eq)
        {
        }

        public void SetEquipmentSelectionMode(bool enabled)
        {
            selectionEnabled = enabled;
            if (!enabled)
            {
                // Turning selection off also drops the current selection, with its deselect
                // events.
                SelectEquipmentRequest(EquipmentData.InvalidId);
            }
        }

        #endregion

        #region Game actions (the game manager does them)

        /// <summary>
        /// These defaults refuse or do nothing, and LogicEquipmentManagerDemo keeps them all.
        /// </summary>
        public virtual bool IsEditableEquipment(int id)
        {
            return false;
        }

        public virtual bool EditEquipmentRequest(int id)
        {
            return false;
        }

        public virtual ICurrency GetSellPrice(int id)
        {
            return null;
        }

        public virtual void SellEditedEquipment()
        {
        }

        public virtual void UseEquipmentRequest(int equipmentId, int characterId, int exerciseIndex)
        {
        }

        public virtual void ConfirmAssemblyCompleteRequest(int id)
        {
        }

        public virtual void ConfirmEquipmentFixing(int id)
        {
        }

        public virtual void UnlockEquipmentRequest(int id)
        {
        }

        public virtual bool UpgradeEquipment(int id, bool withBucks = false)
        {
            return false;
        }

        public virtual void OnEquipmentFixedByFriend(EquipmentFixedMessage message)
        {
        }

        #endregion

        #region Equipment life

        protected Equipment Restore(EquipmentData data)
        {
            // Taken from the binder so the equipment gets its injections before Init fills it from
            // the data.
            var eq = Binder.GetInstance<Equipment>();
            eq.Init(data);
            // Remove and OnPreLoad unsubscribe this handler again.
            eq.OnTimerComplete += OnTimerComplete;
            equipments[data.id] = eq;
            return eq;
        }

        /// <summary>
        /// Adds a new equipment and shows it.
        /// </summary>
        protected Equipment Add(EquipmentData data)
        {
            // Overwrites any id the caller set: with existing ids {0, 1, 4} the new one is 5.
            data.id = equipments.Count == 0 ? 0 : equipments.Keys.Max() + 1;
            var eq = Restore(data);
            // Until ShowAll has run, the new equipment is left to ShowAll, so it is not created
            // twice.
            if (shown)
            {
                presenter?.CreateEquipmentRequest(eq, eq.placement);
            }

            // Add sends false here, while OnEquipmentLoaded sends true for every equipment present
            // after a load.
            EquipmentBirthEvent.Send(eq, false);
            return eq;
        }

        protected void Remove(Equipment eq)
        {
            // Deselects first, so the deselect events run while the equipment is still in the
            // dictionary.
            if (selectedId == eq.id)
            {
                SelectEquipmentRequest(EquipmentData.InvalidId);
            }

            eq.OnTimerComplete -= OnTimerComplete;
            equipments.Remove(eq.id);
            presenter?.DestroyEquipmentRequest(eq.id);
            EquipmentDeathEvent.Send(eq.id);
        }

        protected virtual void OnTimerComplete(Equipment eq, bool skipped)
        {
        }

        /// <summary>
        /// The locked static sport machines and the juice bar's seats of a new gym.
        /// </summary>
        private void CreateStaticEquipment()
        {
            // The next id is computed again for each type, so the static equipment takes
            // consecutive ids after any existing ones, in the order the tables list the types.
            foreach (var estateType in DataTables.instance.estateTypes.Values.Where(t => t.itemType == EstateType.Subtype.Sport || t.itemType == EstateType.Subtype.Special))
            {
                bool seat = estateType.itemType == EstateType.Subtype.Special;
                var data = new EquipmentData
                {
                    id = equipments.Count == 0 ? 0 : equipments.Keys.Max() + 1,
                    estateType = estateType,
                    roomName = seat ? RoomType.JuiceBar : RoomType.SportClub,
                    position = RoomCoordinates.InvalidPosition,
                    state = seat ? EquipmentState.Idle : EquipmentState.Locked,
                    staticEquipmentName = estateType.locNameId
                };
                Restore(data);
            }
        }

        #endregion

        #region IPersistent

        void IPersistent.OnPreLoad()
        {
            // Unsubscribes before clearing, so the old instances stop calling OnTimerComplete.
            foreach (var eq in equipments.Values)
            {
                eq.OnTimerComplete -= OnTimerComplete;
            }

            equipments.Clear();
            selectedId = EquipmentData.InvalidId;
            editingId = EquipmentData.InvalidId;
            loaded = false;
            shown = false;
        }

        void IPersistent.InitDefaultData()
        {
            equipments.Clear();
            CreateStaticEquipment();
        }

        bool IPersistent<EquipmentSaveModel>.Deserialize(EquipmentSaveModel save)
        {
            // A null save or a null list leaves the dictionary empty and reports failure.
            if (save?.Equipments == null)
            {
                return false;
            }

            // Rows whose estate type is no longer in the tables are dropped. A machine in use comes
            // back waiting for its person, whose load resumes the exercise on it.
            foreach (var data in save.Equipments.Where(d => d != null && d.estateType != null))
            {
                if (data.state == EquipmentState.Working)
                    data.state = EquipmentState.WorkPending;
                // Rows keep their saved ids. No birth event is sent here; OnEquipmentLoaded sends
                // them all once loading ends.
                Restore(data);
            }

            return true;
        }

        EquipmentSaveModel IPersistent<EquipmentSaveModel>.Serialize()
        {
            // Sorted by id, so the saved list has the same order on every save.
            return new EquipmentSaveModel
            {
                Equipments = equipments.Values.OrderBy(e => e.id).Select(e => e.Data).ToList()
            };
        }

        void IPersistent.OnLoaded(bool success)
        {
            // A failed load throws away any partly restored equipment and starts again with a new
            // gym's static set.
            if (!success)
            {
                equipments.Clear();
                CreateStaticEquipment();
            }

            OnEquipmentLoaded();
        }

        void IPersistent.OnLoadSkipped()
        {
            // A skipped load keeps whatever is already there; only an empty set gets the static
            // defaults.
            if (equipments.Count == 0)
            {
                CreateStaticEquipment();
            }

            OnEquipmentLoaded();
        }

        public virtual void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
        }

        private void OnEquipmentLoaded()
        {
            // Set before ShowAll, so its loaded check passes.
            loaded = true;
            foreach (var eq in equipments.Values)
            {
                EquipmentBirthEvent.Send(eq, true);
            }

            ShowAll();
        }

        #endregion
    }

    /// <summary>
    /// Visiting a friend's gym: the equipment is shown and can be selected, nothing else.
    /// </summary>
    public class LogicEquipmentManagerDemo : LogicEquipmentManagerBase
    {
        /// <summary>
        /// Always false; the setter ignores what it is given.
        /// </summary>
        public override bool canEditEquip
        {
            get => false;
            set { }
        }
    }
}
