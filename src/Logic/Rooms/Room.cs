/*
 * Models one gym room's growth and its stream of visitors. A room is built through Create, either
 * fresh from setup data or restored from RoomData, and written back with Serialize. Growth is
 * keyed by ExpandLevel against the static expand table: TryUnlockRequest and TryExpandRequest
 * charge the player, then either start a timer or raise the level and fire
 * OnExpandOrUnlockComplete. A pending timer makes the room skippable through the injected skip
 * strategy, and OnPostLoad advances it by the offline time. StartPasserbySpawn runs a coroutine
 * that keeps creating passerby persons for the room, and the queue queries order waiting persons
 * by spawn time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Rooms.Facade;
using UnityEngine;
using Random = UnityEngine.Random;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;

namespace GalraLio.MyGym.Logic.Rooms
{
    public class Room : ISkippable, ITimedProcess
    {
        /// <summary>
        /// Raised when the level rises through an unlock, a block purchase or a full skip. It is
        /// also raised after any result that TrySkipAsync returns, including a partial or failed
        /// skip.
        /// </summary>
        public event Action<Room> OnExpandOrUnlockComplete;

        /// <summary>
        /// Null while no unlock or expand is pending, and non-null only while one is timed.
        /// Skippable, SkipMode, SkipCost, EndTime and the early returns in OnPostLoad and
        /// TrySkipAsync all test it.
        /// </summary>
        private TimerFloat expandUnlockTimer;
        /// <summary>
        /// Overrides the room manager's shared skip settings when set. The SkipSettings getter
        /// falls back to the shared settings while this is null.
        /// </summary>
        private ISkipSettings customSkipSettings;
        /// <summary>
        /// Holds only the grid blocks that are already unlocked. IsBlockUnlocked and
        /// TryExpandRequest look them up by Index.
        /// </summary>
        private List<RoomBlock> blocks = new List<RoomBlock>();

        protected Room()
        {
        }

        /// <summary>
        /// With null data the room starts at the first expand level whose table entry costs more
        /// than zero. In block-grid setups it seeds one block for each level above 1. For example,
        /// an initial level of 3 gives blocks 0 and 1. With data present, the timer, level, size
        /// and saved blocks are restored instead.
        /// </summary>
        protected Room(IRoomSetupDataInfo rsdi, RoomData data)
        {
            SetupData = rsdi;
            if (data == null)
            {
                int initialExpandLevel = GetInitialExpandLevel(rsdi.name);
                RoomCoordinates initialSizeInCells = rsdi.initialSizeInCells;
                CurrentSize = new RoomCoordinates(initialSizeInCells.x, initialSizeInCells.y);
                this.ExpandLevel = initialExpandLevel;
                if (rsdi.blockSize > 0)
                {
                    for (int i = 0; i < initialExpandLevel - 1; i++)
                    {
                        blocks.Add(new RoomBlock(i, RoomCoordinates.One * SetupData.FloorTilesCount));
                    }
                }
                return;
            }

            expandUnlockTimer = data.expandUnlockTimer;
            ExpandLevel = data.expandLevel;
            CurrentSize = data.currentSize;

            if (data.blocks != null)
            {
                blocks = data.blocks.Select(save => new RoomBlock(save, RoomCoordinates.One * rsdi.FloorTilesCount)).ToList();    
            }
        }

        /// <summary>
        /// The injected services are assigned after construction, so neither constructor uses them.
        /// Prepare, the spawn job and the request methods must run only after injection.
        /// </summary>
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        [Inject]
        public IPersonManager PersonManager { get; set; }

        [Inject]
        public ICoroutineProvider Coroutiner { get; set; }

        [Inject]
        public IAnalytics Analytics { get; set; }

        [Inject]
        public ISkipStrategy SkipStrategy { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        public IRoomSetupDataInfo SetupData { get; }

        public string Name => Type.ToString();

        public RoomType Type => SetupData.roomType;

        public virtual int ExpandLevel { get; private set; }

        public virtual RoomCoordinates CurrentSize { get; private set; }

        /// <summary>
        /// Returns the room itself only while a timer is pending, so callers treat a null result as
        /// nothing to skip.
        /// </summary>
        public virtual ISkippable Skippable => expandUnlockTimer == null ? null : this;

        public RoomData Serialize()
        {
            var roomSaveData = new RoomData();
            roomSaveData.currentSize = this.CurrentSize;
            roomSaveData.expandLevel = ExpandLevel;
            roomSaveData.expandUnlockTimer = expandUnlockTimer;
            roomSaveData.blocks = blocks.Select(block => block.Serialize()).ToList();
            return roomSaveData;
        }

        public virtual bool Exists => true;
        
        public List<RoomBlock> Blocks
        {
            get => blocks;
        }

        /// <summary>
        /// In block-grid mode, level 1 counts as zero blocks, so the size is (ExpandLevel - 1)
        /// times blockSize squared. For example, level 3 with blockSize 4 gives 2 * 16 = 32 cells,
        /// and level 0 is clamped to 0. Other modes use CurrentSize.
        /// </summary>
        public virtual int SizeInCells
        {
            get
            {
                if (SetupData.roomExpandMode == RoomExpandMode.BlockGrid)
                {
                    return Math.Max(0, (ExpandLevel - 1)) * SetupData.blockSize * SetupData.blockSize;
                }
                else
                {
                    return CurrentSize.GetSquare();
                }
            }
        }

        public int NumberOfPersonsInQueue =>
            PersonManager.persons.Values.Count(x => x.state == PersonState.InQueue && x.roomName == this.Name);

        /// <summary>
        /// The queue order is ascending spawn time, so the earliest spawned waiting person comes
        /// first. The result is null when nobody waits.
        /// </summary>
        public Person FirstPersonInQueue =>
            PersonManager.persons.Values.Where(x => x.state == PersonState.InQueue && x.roomName == this.Name)
                .OrderBy(x => x.spawnTime).FirstOrDefault();

        /// <summary>
        /// True only if the expand table has an entry for the current level and this room with a
        /// positive expandWidth. A missing entry means no further expansion. CanExpandY applies the
        /// same rule to expandHeight.
        /// </summary>
        public virtual bool CanExpandX
        {
            get
            {
                if (DataTables.instance.expand.TryGetValue(RoomExpandInfo.CreateKey(ExpandLevel, Name),
                    out RoomExpandInfo expandInfo))
                {
                    return expandInfo.expandWidth > 0;
                }
                return false;
            }
        }

        public virtual bool CanExpandY
        {
            get
            {
                if (DataTables.instance.expand.TryGetValue(RoomExpandInfo.CreateKey(ExpandLevel, Name),
                    out RoomExpandInfo expandInfo))
                {
                    return expandInfo.expandHeight > 0;
                }
                return false;
            }
        } 

        /// <summary>
        /// The tag changes with ExpandLevel, so each level's skip is identified separately. It is
        /// also used in the warning logged when a skip does not start.
        /// </summary>
        public string SkipContextTag => $"{Name}UnlockDuration{ExpandLevel}";

        public SkipMode SkipMode =>
            ExpandUnlockTimer == null ? SkipMode.Disabled : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

        public ISkipSettings SkipSettings
        {
            get => customSkipSettings ?? RoomManager.UnlockOrExpandSkipSettings;
            set => customSkipSettings = value;
        }

        /// <summary>
        /// Recomputed on every read from the current UTC time plus the seconds still left. It is
        /// therefore an estimate, not a stored deadline.
        /// </summary>
        public DateTime EndTime =>
            ExpandUnlockTimer == null ? DateTime.MinValue : DateTime.UtcNow + TimeSpan.FromSeconds(ExpandUnlockTimer.SecondsToFinish);

        public float TotalTime => ExpandUnlockTimer?.SecondsTotal ?? 0;
        
        public float TimeLeft => ExpandUnlockTimer?.SecondsToFinish ?? 0;

        public Cost SkipCost =>
            ExpandUnlockTimer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

        private TimerFloat ExpandUnlockTimer => expandUnlockTimer;

        /// <summary>
        /// -1 is treated as "no block" and always returns false.
        /// </summary>
        public bool IsBlockUnlocked(int blockIndex)
        {
            if (blockIndex == -1) { return false; }
            return blocks.Any(block => block.Index == blockIndex);
        }
        
        /// <summary>
        /// Returns the lowest expand level among this room's entries with a cost above zero, or 0
        /// when there is no such entry.
        /// </summary>
        private static int GetInitialExpandLevel(string roomName)
        {
            var expandTableEntries = DataTables.instance.expand;
            return expandTableEntries
                .Where((expandEntry) => expandEntry.Key.roomName == roomName && expandEntry.Value.cost > 0)
                .OrderBy((expandEntry) => expandEntry.Key.expandLevel)
                .Select((expandEntry) => expandEntry.Key.expandLevel)
                .FirstOrDefault();
        }

        /// <summary>
        /// Applies the time spent away from the game to a pending timer, for example 3600 seconds
        /// offline advances it by 3600.
        /// </summary>
        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            if (expandUnlockTimer == null)
            { 
                return;
            }
            expandUnlockTimer.FastForward((float)timePassedSinceSave.TotalSeconds);
        }

        /// <summary>
        /// A full skip clears the timer and raises the level. A time reduction fast-forwards by
        /// SkipRatio times the time left. For example, a ratio of 0.5 with 600 seconds left
        /// advances 300 seconds and keeps the timer. It returns Failed without raising the event
        /// when nothing is pending.
        /// </summary>
        public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
        {
            if (expandUnlockTimer == null)
            { 
                return SkipResult.Failed;
            }

            // The time left is captured before awaiting, so the reduction is based on the value at
            // request time.
            ISkipSettings settings = customSettings ?? SkipSettings;
            float timeToSkip = TimeLeft;
            var result = await SkipStrategy.TrySkipAsync(settings, timeToSkip, SkipContextTag);
            switch (result)
            {
                case SkipResult.DidntStart:
                    Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
                    break;
                case SkipResult.Skipped:
                    expandUnlockTimer = null;
                    ExpandLevel += 1;
                    break;
                case SkipResult.TimeReduced:
                    expandUnlockTimer.FastForward(settings.SkipRatio * timeToSkip);
                    break;
            }

            OnExpandOrUnlockComplete?.Invoke(this);
            return result;
        }

        /// <summary>
        /// Multiplies the given level directly by blockSize squared. For example, level 2 with
        /// blockSize 4 gives 32. Modes other than block grid return 0.
        /// </summary>
        public virtual int GetSizeInCellsAtExpandLevel(int expandLevel)
        {
            if (this.SetupData.roomExpandMode == RoomExpandMode.BlockGrid)
            {
                return expandLevel * SetupData.blockSize * SetupData.blockSize;
            }

            return 0;
        }

        /// <summary>
        /// Returns -1 for null or for a person not in the queue. Otherwise it returns the person's
        /// position among queued persons of that person's own room, ordered by spawn time.
        /// </summary>
        public int GetQueueIndex(Person person)
        {
            if (person == null || person.state != PersonState.InQueue)
            {
                return -1;
            }
            Person[] personsInRoomQueueOrdered = PersonManager.persons.Values
                .Where(x => x.state == PersonState.InQueue && x.roomName == person.roomName)
                .OrderBy(x => x.spawnTime).ToArray();
            return Array.IndexOf(personsInRoomQueueOrdered, person);
        }
        
        /// <summary>
        /// Looks up the table entry at ExpandLevel, because GetExpandUnlockLevel subtracts one from
        /// its argument. The result is the player level that entry requires, or -1.
        /// </summary>
        public virtual int GetNextExpandLevel()
        {
            return this.GetExpandUnlockLevel(this.ExpandLevel + 1);
        }

        public virtual int GetExpandUnlockLevel(int expandStage)
        {
            if (DataTables.instance.expand.TryGetValue(RoomExpandInfo.CreateKey(expandStage - 1, this.Name),
                out RoomExpandInfo expandInfo))
            {
                return expandInfo.unlockLevel;
            }
            return -1;
        }
        
        /// <summary>
        /// Does nothing unless the setup has a positive room fill limit and a positive spawn
        /// chance. Otherwise the job runs for as long as the coroutine provider keeps it.
        /// </summary>
        public void StartPasserbySpawn(float spawnCheckRate, float warmupSpawnCheckRate)
        {
            if (this.SetupData.autoFillUpRoomLimit <= 0 || this.SetupData.queueSpawnChancePerFreeSlotPerMinute <= 0f)
            {
                return;
            }
            this.Coroutiner.StartCoroutine(this.PasserbySpawnJob(spawnCheckRate, warmupSpawnCheckRate));
        }

        /// <summary>
        /// Returns null both when the table has no entry for the current level and when the
        /// player's level is below the entry's unlockLevel.
        /// </summary>
        public virtual Cost GetExpandCost()
        {
            if (DataTables.instance.expand.TryGetValue(RoomExpandInfo.CreateKey(ExpandLevel, Name), out RoomExpandInfo expandInfo))
            {
                if (this.PlayerProfile.level < expandInfo.unlockLevel)
                {
                    return null;
                }
                return expandInfo.CreateCost();
            }
            return null; 
        }

        /// <summary>
        /// Checks run in this order: the room must be unlocked, below the block limit, given an
        /// index in range, and the block must not already be owned. Only then does it price the
        /// level and charge the player. For example, with a GetSquare of 9, levels up to 9 may
        /// still expand and indices run from 0 to 8.
        /// </summary>
        public virtual bool TryExpandRequest(int blockIndex)
        {
            if (ExpandLevel == 0)
            {
                Debug.LogError($"Cannot expand room {Name}, it's at zero expand level, must be unlocked first instead!");
                return false;
            }

            if (SetupData.roomExpandMode == RoomExpandMode.BlockGrid)
            {
                if (ExpandLevel >= SetupData.maxSizeInBlocks.GetSquare() + 1)
                {
                    Debug.LogError($"Cannot expand room {Name}, already reached maximum size.");
                    return false;
                }

                if (blockIndex < 0 || blockIndex >= SetupData.maxSizeInBlocks.GetSquare())
                {
                    Debug.LogError($"Cannot expand room {Name}, requested expand block index is wrong.");
                    return false;
                }

                if (blocks.Any((block) => block.Index == blockIndex))
                {
                    Debug.LogError($"Cannot expand room {Name}, block is already unlocked!!! Probable data corruption.");
                    return false;
                }
                Cost expandCost = GetExpandCost();
                if (expandCost == null)
                {
                    Debug.LogError($"Cannot expand room {Name}, it's already reached maximum size.");
                    return false;
                }
                if (!this.PlayerProfile.SpendMoney(expandCost.ToItemPrice(), new MoneyInfo("Expand", $"ExpandLevel {ExpandLevel}"), true))
                {
                    return false;
                }
                // Returns true once payment succeeds. The block, the level increase and the event
                // follow after Unblock finishes preparing resources.
                Unblock(blockIndex);
                return true;
            }

            Debug.LogError($"Expand request is unsupported for expand mode {SetupData.roomExpandMode} (Room name: {Name}).");
            return false;
        }

        /// <summary>
        /// The block's resources load before it is added and the level rises. Listeners of
        /// OnExpandOrUnlockComplete therefore see a prepared block.
        /// </summary>
        private async Task Unblock(int index)
        {
            var block = new RoomBlock(index, RoomCoordinates.One * SetupData.FloorTilesCount);
            await block.PrepareResources(ResourcesProvider);
            blocks.Add(block);
            ExpandLevel+=1;
            OnExpandOrUnlockComplete?.Invoke(this);
        }

        /// <summary>
        /// The checks run in order: a table entry exists, no timer is pending, a cost is available,
        /// then payment succeeds. A positive duration starts a timer, and the level rises later
        /// through a skip. A zero duration raises the level and fires the event at once.
        /// </summary>
        public virtual bool TryUnlockRequest()
        {
            if (!DataTables.instance.expand.TryGetValue(RoomExpandInfo.CreateKey(ExpandLevel, Name),
                out RoomExpandInfo expandInfo))
            {
                Debug.LogError(
                    $"Cannot get expand info from Expand data table for expand level {ExpandLevel} for room {Name}, probably it's size already reached maximum.");
                return false;
            }
            if (expandUnlockTimer != null)
            {
                Debug.LogError($"Invalid room unlock request, unlock is already pending for room '{Name}'.");
                return false;
            }
            Cost expandCost = GetExpandCost();
            if (expandCost == null)
            {
                Debug.LogError($"Invalid room unlock request, no unlock cost, probably room '{Name}' is already at max expand level.");
                return false;
            }
            if (!this.PlayerProfile.SpendMoney(expandCost.ToItemPrice(), new MoneyInfo(Name, $"Unlock {ExpandLevel}"), true))
            {
                return false;
            }
            if (expandInfo.duration > TimeSpan.Zero)
            {
                expandUnlockTimer = new TimerFloat((float)expandInfo.duration.TotalSeconds);
                Debug.Log($"Set unlock timer of {expandInfo.duration.TotalSeconds} for expand level {ExpandLevel} (Room name: {Name}).");
            }
            else
            {
                ExpandLevel++;
                OnExpandOrUnlockComplete?.Invoke(this);
            }
            return true;
        }

        /// <summary>
        /// The first yield delays the first check by one frame. Each pass counts this room's
        /// passerby persons, and below the room limit it spawns when any of three cases holds: it
        /// is the first spawn, the count is under the queue limit, or a random roll succeeds.
        /// </summary>
        private IEnumerator PasserbySpawnJob(float spawnCheckRate, float warmupSpawnCheckRate)
        {
            float lastSpawnTime = -1f;
            yield return null;
            while (true)
            {
                int numberOfPersonsSpawned = this.PersonManager.persons.Values.Count(x =>
                    x is PersonPasserby && x.roomName == this.Name);
                if (numberOfPersonsSpawned < this.SetupData.autoFillUpRoomLimit)
                {
                    // The roll's chance grows with the seconds since the last spawn and with the
                    // number of free slots. For example, 3 per minute, 2 free slots and 5 seconds
                    // gives 5 * 0.05 * 2 = 0.5.
                    if (lastSpawnTime < 0f ||
                        numberOfPersonsSpawned < this.SetupData.autoFillUpQueueLimit || 
                        Random.value < (Time.time - lastSpawnTime) * (this.SetupData.queueSpawnChancePerFreeSlotPerMinute / 60) * (this.SetupData.autoFillUpRoomLimit - numberOfPersonsSpawned))
                    {
                        lastSpawnTime = Time.time;
                        this.PersonManager.CreatePasserby(this.Type, Person.EntranceMode.ImmediateEntrance, null);
                        numberOfPersonsSpawned++;
                    }
                }
                // Uses warmupSpawnCheckRate once the count reaches the queue limit, and
                // spawnCheckRate below it.
                yield return new WaitForSeconds(numberOfPersonsSpawned >= this.SetupData.autoFillUpQueueLimit ? warmupSpawnCheckRate : spawnCheckRate);
            }
        }

        /// <summary>
        /// Picks the subclass from the setup's room type. Any other type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Room Create(IRoomSetupDataInfo rsdi, RoomData roomData)
        {
            switch (rsdi.roomType)
            {
                case RoomType.Club:
                    return new ClubRoom(rsdi, roomData);
                case RoomType.SportClub:
                    return new SportClubRoom(rsdi, roomData);
                case RoomType.JuiceBar:
                    return new JuiceBarRoom(rsdi, roomData);
                case RoomType.City:
                    return new CityRoom(rsdi, roomData);
                default: throw new ArgumentOutOfRangeException ();
            }
        }

        /// <summary>
        /// Loads the resources of restored or seeded blocks one after another. It relies on
        /// ResourcesProvider already being injected.
        /// </summary>
        public async Task Prepare()
        {
            foreach (RoomBlock roomBlock in this.blocks)
            {
                await roomBlock.PrepareResources(this.ResourcesProvider);
            }
        }

        /// <summary>
        /// The base room only logs an error, so painting takes effect only in subclasses that
        /// override this method and CommitWallChanges.
        /// </summary>
        public virtual void CommitFloorChanges(List<FloorPaintStep> changes)
        {
            Debug.LogError($"Room {Type} does not support floor painting");
        }

        public virtual void CommitWallChanges(List<WallPaintStep> changes)
        {
            Debug.LogError($"Room {Type} does not support wall painting");
        }

    }
}
