using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Estate.Events;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.Actors;

namespace GalraLio.MyGym.Logic.Estate
{
    /// <summary>
    /// A placed equipment or decor: its state (see EquipmentState), the person using it, its
    /// upgrade level and the assembly or repair timer, which it offers for skipping. The equipment
    /// manager creates it (through the injector) from its saved EquipmentData and drives its
    /// timer; persons schedule, start, switch and end their exercises on it.
    /// </summary>
    public class Equipment : IEquipmentInfo, ISkippable
    {
        private EquipmentData data = new EquipmentData();
        private ISkipSettings customSkipSettings;

        /// <summary>
        /// Raised when the assembly or repair timer has run out or was skipped (true).
        /// </summary>
        public event Action<Equipment, bool> OnTimerComplete;

        [Inject] public ISkipStrategy SkipStrategy { get; set; }

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject] public IDateTime DateTime { get; set; }

        [Inject] public EquipmentStateChanged EquipmentStateChanged { get; set; }

        public void Init(EquipmentData equipmentData)
        {
            data = equipmentData;
        }

        public EquipmentData Data => data;

        #region IEquipmentInfo

        public int id => data.id;

        public EstateType estateType => data.estateType;

        public RoomType roomName => data.roomName;

        public EquipmentState state => data.state;

        public int upgradeLevel => data.upgradeLevel;

        public bool isLocked => data.state == EquipmentState.Locked;

        public bool isStatic => !string.IsNullOrEmpty(data.staticEquipmentName);

        public string staticEquipmentName => data.staticEquipmentName;

        public ISkippable Skippable => data.timer == null ? null : this;

        public EquipmentFixedMessage LatestFixedMessage { get; set; }

        #endregion

        public EquipmentPlacement placement => new EquipmentPlacement(data.position, data.heading, data.id);

        public int occupantCharacterId => data.occupantCharacterId;

        public bool isOccupied => data.occupantCharacterId != PersonData.InvalidId;

        /// <summary>
        /// A person can start using it now.
        /// </summary>
        public bool isUsable => estateType.isUsable && data.state == EquipmentState.Idle && !isOccupied;

        /// <summary>
        /// It can be used once it is free: usable kind, unlocked, built and not a preview.
        /// </summary>
        public bool isPotentiallyAvailableForUse =>
            estateType.isUsable && !isLocked && !isBeingBuilt && data.state != EquipmentState.ShopMode;

        public bool meetsLevelRequirement => PlayerProfile.level >= estateType.levelRequirement;

        public bool isBroken => data.state == EquipmentState.Broken ||
                                data.state == EquipmentState.BrokenHelpRequested ||
                                data.state == EquipmentState.BrokenHelpReceived;

        /// <summary>
        /// Its style counts for the room once it stands there built.
        /// </summary>
        public bool affectsStyle => !isLocked && !isBeingBuilt && data.state != EquipmentState.ShopMode;

        public DateTime assemblyEndTime => data.state == EquipmentState.Assembling ? EndTime : System.DateTime.MinValue;

        private bool isBeingBuilt => data.state == EquipmentState.Assembling || data.state == EquipmentState.AssemblyComplete;

        /// <summary>
        /// Settings for skipping its timer; the manager sets those of assembly or repair when it
        /// starts one, a tutorial may set its own.
        /// </summary>
        public ISkipSettings SkipSettings
        {
            get => customSkipSettings ?? DefaultSkipSettings;
            set => customSkipSettings = value;
        }

        public ISkipSettings DefaultSkipSettings { get; set; }

        public void SetState(EquipmentState newState)
        {
            if (data.state == newState)
            {
                return;
            }

            EquipmentState oldState = data.state;
            data.state = newState;
            EquipmentStateChanged?.Dispatch(this, oldState);
        }

        public void SetPlacement(RoomCoordinates position, int heading)
        {
            data.position = position;
            data.heading = heading;
        }

        public void SetUpgradeLevel(int level)
        {
            data.upgradeLevel = level;
        }

        #region Timer

        /// <summary>
        /// Starts an assembly or repair of that many seconds in the given state.
        /// </summary>
        public void StartTimer(EquipmentState timedState, float seconds, ISkipSettings defaultSkipSettings)
        {
            data.timer = new TimerFloat(seconds);
            DefaultSkipSettings = defaultSkipSettings;
            SetState(timedState);
        }

        public void StopTimer()
        {
            data.timer = null;
            customSkipSettings = null;
        }

        /// <summary>
        /// Called by the manager each check; raises OnTimerComplete once the time is up.
        /// </summary>
        public void CheckTimer()
        {
            if (data.timer != null && data.timer.SecondsToFinish <= 0f)
            {
                data.timer = null;
                OnTimerComplete?.Invoke(this, false);
            }
        }

        public void FastForward(float seconds)
        {
            data.timer?.FastForward(seconds);
        }

        #endregion

        #region ISkippable

        public string SkipContextTag => $"{estateType.locNameId}{data.state}";

        public SkipMode SkipMode => data.timer == null ? SkipMode.Disabled : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

        public Cost SkipCost => data.timer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

        public DateTime EndTime => data.timer == null ? System.DateTime.MinValue : DateTime.UtcNow + TimeSpan.FromSeconds(data.timer.SecondsToFinish);

        public float TotalTime => data.timer?.SecondsTotal ?? 0f;

        public float TimeLeft => data.timer?.SecondsToFinish ?? 0f;

        public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
        {
            if (data.timer == null)
            {
                return SkipResult.Failed;
            }

            ISkipSettings settings = customSettings ?? SkipSettings;
            float timeToSkip = TimeLeft;
            SkipResult result = await SkipStrategy.TrySkipAsync(settings, timeToSkip, SkipContextTag);
            switch (result)
            {
                case SkipResult.Skipped:
                    data.timer = null;
                    OnTimerComplete?.Invoke(this, true);
                    break;
                case SkipResult.TimeReduced:
                    data.timer?.FastForward(settings.SkipRatio * timeToSkip);
                    break;
            }

            return result;
        }

        #endregion

        #region Exercises

        /// <summary>
        /// Reserves the free, idle equipment for the person walking to it.
        /// </summary>
        public bool SchedulePendingExercise(Person person, Exercise exercise)
        {
            if (data.state != EquipmentState.Idle || isOccupied || !estateType.isUsable)
            {
                return false;
            }

            data.occupantCharacterId = person.id;
            data.exercise = exercise;
            SetState(EquipmentState.WorkPending);
            return true;
        }

        /// <summary>
        /// The person who reserved it has arrived and starts the exercise.
        /// </summary>
        public bool StartPendingExercise(Person person, float speed)
        {
            if (data.state != EquipmentState.WorkPending || data.occupantCharacterId != person.id || data.exercise == null)
            {
                return false;
            }

            SetState(EquipmentState.Working);
            EquipmentStartExerciseEvent.Send(this, data.exercise.tier, speed);
            return true;
        }

        public bool SwitchExercise(Exercise exercise, float speed)
        {
            if (data.state != EquipmentState.Working || exercise == null)
            {
                return false;
            }

            data.exercise = exercise;
            EquipmentSwitchExerciseEvent.Send(this, exercise.tier, speed);
            return true;
        }

        /// <summary>
        /// Frees the equipment after a finished exercise; it breaks once it has served the
        /// balance's number of exercises since it was built or repaired (after every exercise
        /// with the fast breakage cheat).
        /// </summary>
        public void EndExercise(Exercise exercise)
        {
            if (data.state != EquipmentState.Working && data.state != EquipmentState.WorkPending)
            {
                return;
            }

            ReleaseOccupant();
            data.exercisesSinceRepair++;

            int exercisesBeforeBreak = DataTables.instance.balanceData.Equipment.exercisesBeforeBreak;
            if (DebugHacks.fastEquipmentBreakage ||
                (exercisesBeforeBreak > 0 && data.exercisesSinceRepair >= exercisesBeforeBreak))
            {
                SetState(EquipmentState.Broken);
                EquipmentEndExerciseEvent.Send(this);
                EquipmentRepairRequiredEvent.Send(this);
                return;
            }

            SetState(EquipmentState.Idle);
            EquipmentEndExerciseEvent.Send(this);
        }

        public void CancelPendingExercise()
        {
            if (data.state != EquipmentState.WorkPending)
            {
                return;
            }

            ReleaseOccupant();
            SetState(EquipmentState.Idle);
        }

        /// <summary>
        /// Stops the exercise without counting it.
        /// </summary>
        public void AbortExercise()
        {
            if (data.state != EquipmentState.Working && data.state != EquipmentState.WorkPending)
            {
                return;
            }

            bool wasWorking = data.state == EquipmentState.Working;
            ReleaseOccupant();
            SetState(EquipmentState.Idle);
            if (wasWorking)
            {
                EquipmentEndExerciseEvent.Send(this);
            }
        }

        public void ResetUsage()
        {
            data.exercisesSinceRepair = 0;
        }

        private void ReleaseOccupant()
        {
            data.occupantCharacterId = PersonData.InvalidId;
            data.exercise = null;
        }

        #endregion
    }
}
