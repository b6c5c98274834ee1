/*
 * Builds and maintains a room laid out as a grid of square blocks, each either unlocked (floor
 * collider, painted floor tiles, roof) or locked (a placeholder prefab and, if it touches an
 * unlocked block, an expand sign). Block state lives in an array indexed by spiral index.
 * CreateFromEditorSetup or UpdateRuntimeBlocksData builds a new array and returns a RoomDiff, and
 * RebuildRoom applies it by destroying and spawning block objects, painting tiles and rebuilding
 * the walls. Start must run before any rebuild, because it creates the blocks root and the floor
 * and wall builders that RebuildRoom uses. The remaining members answer camera, expansion,
 * equipment-placement and random-point queries from that same array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.Shared.Utils;
using GalraLio.Utils;
using UnityEngine;
using strange.extensions.context.api;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.View.Actors;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom {
    [RequireComponent(typeof(RoomConductor))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class BlockGridRoomView : RoomView
    {
        /// <summary>
        /// Set only at the end of RebuildRoom and reported through IsReady, so the room counts as
        /// ready once the first diff has been applied.
        /// </summary>
        private bool isConstructed = false;

        [Tooltip("Maximum size in a number of blocks by each side")]
        [Header("Room blocks setup")]
        [ReorderableList] [SerializeField] protected BlockSetupInfo[] blocksSetup;
        /// <summary>
        /// Border sectors handed to the walls builder in Start as ForbiddenSectors.
        /// </summary>
        [SerializeField] protected BorderSectorInfo[] forbiddenBorders;

        [SerializeField]
        [ReorderableList]
        [Header("Room blocks parts setup")]
        private WallPrefab[] wallParts;
        [SerializeField] [EditorAssigned] private GameObject floorCollider;
        [SerializeField] protected PrefabWithVariations roomPartRoofPrefabs;
        [SerializeField] protected PrefabWithVariations roomPartLockedFarBlockPrefab;
        [SerializeField] protected PrefabWithVariations roomPartLockedNearBlockPrefab;
        [SerializeField] protected UnblockableCell UnblockableCellPrefab;

        [Header("Floor")]
        [SerializeField] [EditorAssigned] private Canvas floorCanvas;
        [SerializeField] private Sprite defaultFloorSprite;

        private IFloorBuilder floorBuilder;
        private IOuterWallsBuilder wallsBuilder;

        private GameObject[] roofObjects;

        private BlockRuntimeData[] blocksRuntimeData;

        private Transform blocksRoot;

        /// <summary>
        /// Multiplier and modulus used by CalculateRotationVariativity to fold a locked block's
        /// seed into a quarter turn; a non-positive value skips its step.
        /// </summary>
        [SerializeField] protected int rotationVariativityMultiplier = 1;
        [SerializeField] protected int rotationVariativityModulus = 3;

        
        
        /// <summary>
        /// Maps block grid coordinates to the parent GameObject spawned for that block. RebuildRoom
        /// removes entries for RemovedBlocks and overwrites entries for AddedBlocks, so the map
        /// follows every applied diff.
        /// </summary>
        private IDictionary<RoomCoordinates, GameObject> blocks = new Dictionary<RoomCoordinates, GameObject>();




        #region Injects

        [Inject]
        public Game Game { get; set; }

        #endregion
        
        public override bool IsReady {
            get {
                return isConstructed;
            }
        }

        private bool IsPlaying {
            get {
                return UnityEngine.Application.isPlaying;
            }
        }

        private bool EditorMode {
            get {
                return !UnityEngine.Application.isPlaying;
            }
        }


        /// <summary>
        /// Centre of the unlocked block closest to the main camera's look-at point. Falls back to
        /// the base position when the camera has no CameraController or no block is unlocked.
        /// </summary>
        public override Vector3 HomeFocusPosition {
            get {
                CameraController cameraController = Camera.main.GetComponent<CameraController>();
                if (cameraController != null) {
                    Vector3 lookAtPoint = cameraController.LookAtPoint;
                    BlockRuntimeData block = FindRoomBlockClosestToPosition(lookAtPoint, FindRoomBlockMode.Unlocked);
                    if (block != null) {
                        return block.CenterWorldPosition;
                    }
                }
                return base.HomeFocusPosition;
            }
        }

        public override IFloorBuilder FloorPainter {
            get {
                return floorBuilder;
            }
        }

        public override IOuterWallsBuilder WallsBuilder {
            get {
                return wallsBuilder;
            }
        }

        /// <summary>
        /// Grid size in blocks from the conductor's setup, or a 1 by 1 grid when no conductor is
        /// attached; the block array length and every spiral index depend on it.
        /// </summary>
        private RoomCoordinates MaxDimensions {
            get {
                return this.RoomConductor == null
                    ? RoomCoordinates.One
                    : this.RoomConductor.RoomSetupDataInfo.maxSizeInBlocks;
            }
        }

        /// <summary>
        /// In play mode the editor debug setup is discarded, so play-mode blocks come only from
        /// SetNewSize.
        /// </summary>
        protected void Awake() {
            base.Awake();
            if (Application.isPlaying)
            {
                blocksSetup = null;
            }
        }

        protected void Start() {
            base.Start();
            
            // The blocks root is recreated before the builders exist, so leftover block objects
            // from an earlier run are cleared before any rebuild.
            CleanupBlocksRoot();

            this.RoomConductor.ResetUnlockedCellsMap();
            floorBuilder = new FloorBuilder(floorCanvas, this.RoomConductor, this.RoomObject.transform.position);
            floorBuilder.Reset();
            // Wall presets are gathered from child PresetWallSector components at this point, so
            // presets added as children later are not seen by this builder.
            wallsBuilder = new OuterWallsBuilder(floorCanvas) {
                Prefabs = wallParts,
                ForbiddenSectors = forbiddenBorders,
                Presets = GetComponentsInChildren<PresetWallSector>()
            };

            // Outside play mode the room is built at once from the inspector flags; in play mode
            // the first build waits for SetNewSize.
            if (!Application.isPlaying) {
                RebuildRoom(CreateFromEditorSetup());
            }
        }
        
        /// <summary>
        /// The room is rebuilt from the new unlocked list before the base class records the new
        /// size, and the toggles are refreshed last so newly spawned roofs follow the current
        /// active state.
        /// </summary>
        public override void SetNewSize(int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate) {
            RebuildRoom(UpdateRuntimeBlocksData(unlockedBlocks));
            base.SetNewSize(expandLevel, newSize, unlockedBlocks, animate);            
            UpdateActiveRoomToggles(IsActivated);
        }

        /// <summary>
        /// Applies a diff: removals first, so a block that is both removed and re-added (its
        /// coordinates appear in both lists) is destroyed before its replacement is spawned. Then
        /// walls are rebuilt from the whole block array, the floor is committed and roof objects
        /// are found again by tag.
        /// </summary>
        private void RebuildRoom(RoomDiff diff) {
            Debug.Log($"rebuilding {name}");
            if (!RoomObject) {
                return;
            }

            foreach (var pos in diff.RemovedBlocks) {
                blocks[pos].DestroyNowOrLater();
                blocks.Remove(pos);
            }

            foreach (var block in diff.AddedBlocks) {
                // The seed names the block object with three zero-padded digits (seed 7 gives
                // "007") and picks the locked prefab variation and rotation.
                int seed = block.Index(MaxDimensions);

                GameObject roomBlock = new GameObject(seed.ToString("D3"));
                roomBlock.transform.SetParent(blocksRoot, false);
                roomBlock.transform.localPosition = block.LocalPos;

                if (block.unlocked) {
                    Instantiate(floorCollider, roomBlock.transform);
                    PrepareFloor(block, block.blockCoords, diff.AnimationsEnabled);
                    PrepareRoof(roomBlock);
                    // The block's grid coordinates scale to a cell sector; with blockSize 4, block
                    // (2,1) covers cells from (8,4) with size 4 by 4.
                    var blockSize = this.RoomConductor.RoomSetupDataInfo.blockSize;
                    var pos = new RoomCoordinates(block.blockCoords.x * blockSize, block.blockCoords.y * blockSize);
                    var sectorSize = new RoomCoordinates(blockSize, blockSize);
                    // An unlocked block's sector is flipped with false when the conductor still
                    // reports it locked, the opposite of the true that SpawnLockedBlock passes for
                    // locked blocks.
                    if (this.RoomConductor.IsSectorLocked(pos, sectorSize))
                    {
                        this.RoomConductor.ChangeSectorAvailability(pos, sectorSize, false);
                    }
                }
                else {
                    SpawnLockedBlock(block.blockCoords, seed, roomBlock);
                    TrySpawnExpandSign(block.blockCoords, seed, roomBlock);
                }

                blocks[block.blockCoords] = roomBlock;
            }

            // Walls are rebuilt from every block, not just the changed ones, because a change to
            // one block alters the border of its neighbours.
            wallsBuilder.BuildWalls(blocksRoot, blocksRuntimeData.ToList(), diff.AnimationsEnabled);
            floorBuilder.Commit();


            Debug.Log("rebuilding roof...");
            // Roofs are found by tag across all children after the blocks are spawned, so
            // UpdateActiveRoomToggles can hide or show them.
            roofObjects = transform.FindDeepChildsWithTag(roomRoofTag).ToArray();
            Debug.Log($"{name} constructed!");

            isConstructed = true;
        }
        
        /// <summary>
        /// Removes the previous "_Blocks" child and makes a fresh one aligned with the room
        /// object's position and rotation. Destroy is deferred to the end of the frame and is only
        /// allowed in play mode, so the editor path uses DestroyImmediate.
        /// </summary>
        private void CleanupBlocksRoot()
        {
            var blocksRootName = "_Blocks";
            blocksRoot = this.transform.Find(blocksRootName);
            if (blocksRoot != null && Application.isPlaying)
            {
                Destroy(blocksRoot.gameObject);
            }
            else if (blocksRoot != null)
            {
                DestroyImmediate(blocksRoot.gameObject);
            }
            blocksRoot = new GameObject(blocksRootName).transform;
            blocksRoot.SetParent(this.transform, false);
            blocksRoot.position = this.RoomConductor.roomObject.transform.position;
            blocksRoot.rotation = this.RoomConductor.roomObject.transform.rotation;
            this.roofObjects = null;
        }

        /// <summary>
        /// Builds the first block array from the inspector flags and marks every block as added,
        /// with animations left at the diff's default.
        /// </summary>
        private RoomDiff CreateFromEditorSetup() {
            RoomDiff diff = new RoomDiff();
            blocksRuntimeData = PrepareBlockRuntimeDatas((index, block) => {
                if (blocksSetup.Length > index) {
                    block.unlocked = blocksSetup[index].debugUnlocked;
                }

                diff.AddedBlocks.Add(block);
            });
            return diff;
        }

        /// <summary>
        /// Creates one BlockRuntimeData per grid cell, all locked, and stores each at its spiral
        /// index rather than in row order. The callback receives that index so callers can unlock
        /// blocks by index; a 3 by 2 grid gives six entries indexed 0 to 5.
        /// </summary>
        private BlockRuntimeData[] PrepareBlockRuntimeDatas(Action<int, BlockRuntimeData> action) {
            BlockRuntimeData[] result = new BlockRuntimeData[MaxDimensions.x * MaxDimensions.y];

            for (int i = 0; i < MaxDimensions.x; ++i) {
                for (int j = 0; j < MaxDimensions.y; ++j) {
                    RoomCoordinates coords = new RoomCoordinates(i, j);
                    int index = coords.ToSpiralBlockIndex(MaxDimensions);
                    var block = new BlockRuntimeData(coords, false, this.RoomConductor);
                    result[index] = block;
                    action(index, block);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the new block state from the server's unlocked blocks, matched by RoomBlock.Index
        /// against spiral index, and works out which block objects need respawning. On the first
        /// call every block is added and animations stay off.
        /// </summary>
        private RoomDiff UpdateRuntimeBlocksData(List<RoomBlock> unlockedBlocks) {
            RoomDiff diff = new RoomDiff();
            var newState = PrepareBlockRuntimeDatas((index, block) => {
                var clientBlock = unlockedBlocks.FirstOrDefault(b => b.Index == index);
                if (clientBlock != null) {
                    block.unlocked = true;
                    block.Block = clientBlock;
                }
            });


            if (blocksRuntimeData == null) {
                blocksRuntimeData = newState;
                diff.AddedBlocks.AddRange(newState);
                return diff;
            }

            diff.AnimationsEnabled = true;

            // A block whose locked flag changed is replaced, and so is every locked orthogonal
            // neighbour, because their locked prefab and expand sign depend on whether an unlocked
            // block is beside them.
            foreach (var newBlock in newState) {
                if (diff.AddedBlocks.Contains(newBlock)) {
                    continue;
                }

                // Looks up the old block by coordinates; First throws if the old array lacks those
                // coordinates, which holds while MaxDimensions is unchanged between calls.
                var oldBlock = blocksRuntimeData.First(data => data.blockCoords == newBlock.blockCoords);
                if (oldBlock.unlocked == newBlock.unlocked) {
                    continue;
                }

                diff.RemovedBlocks.Add(oldBlock.blockCoords);
                diff.AddedBlocks.Add(newBlock);
                
                foreach (BlockSide side in SiblingBlocksSide) {
                    var neighbourPosition = newBlock.blockCoords.GetNeighbour(side);
                    if (!neighbourPosition.IsInConstraints(MaxDimensions)) {
                        continue;
                    }

                    var neighbour = newState[neighbourPosition.ToSpiralBlockIndex(MaxDimensions)];
                    if (!neighbour.unlocked && !diff.AddedBlocks.Contains(neighbour)) {
                        diff.RemovedBlocks.Add(neighbour.blockCoords);
                        diff.AddedBlocks.Add(neighbour);
                    }
                }
            }

            // New state objects are fresh instances, so untouched blocks take over the expand sign
            // reference of their old counterpart; otherwise StartExpand and ExpandEnded would lose
            // track of signs that stay on screen.
            foreach (var newBlock in newState) {
                if (!diff.AddedBlocks.Contains(newBlock)) {
                    newBlock.UnblockableCell = blocksRuntimeData.First(data => data.blockCoords == newBlock.blockCoords).UnblockableCell;
                }
            }

            // The array is swapped before RebuildRoom runs, so SpawnLockedBlock and
            // TrySpawnExpandSign read neighbours from the new state.
            blocksRuntimeData = newState;

            return diff;
        }

        /// <summary>
        /// Marks the block's cell sector with true in the conductor, then spawns the near prefab if
        /// any neighbour across every BlockSide value is unlocked, or the far prefab otherwise. The
        /// loop casts 0 to sideCount-1 to BlockSide, so it relies on the enum values being
        /// contiguous from zero.
        /// </summary>
        private void SpawnLockedBlock(RoomCoordinates blockCoords, int seed, GameObject roomBlock) {
            int sideCount = Enum.GetValues(typeof(BlockSide)).Length;
            int blockSize = this.RoomConductor.RoomSetupDataInfo.blockSize;

            {
                var pos = new RoomCoordinates(blockCoords.x * blockSize, blockCoords.y * blockSize);
                var size = new RoomCoordinates(blockSize, blockSize);
                this.RoomConductor.ChangeSectorAvailability(pos, size, true);
            }
            
            bool hasUnlockedNeighbours = false;
            for (int i = 0; i < sideCount; i++) {
                RoomCoordinates neighbour = blockCoords.GetNeighbour((BlockSide)i);
                if (neighbour.IsInConstraints(MaxDimensions) && blocksRuntimeData[neighbour.ToSpiralBlockIndex(MaxDimensions)].unlocked) {
                    hasUnlockedNeighbours = true;
                    break;
                }
            }

            var roomBlockPrefab = hasUnlockedNeighbours ? roomPartLockedNearBlockPrefab : roomPartLockedFarBlockPrefab;
            var blockObject = roomBlockPrefab.GetVariation(seed);
            if (blockObject != null) {
                var instantiatedBlock = Instantiate(blockObject, roomBlock.transform);
                instantiatedBlock.SetNoSaveFlags(true);
                // With the defaults, neighbouring seeds 3, 4 and 5 give 0, 90 and 180 degree
                // turns, so adjacent locked blocks do not look identical.
                instantiatedBlock.transform.localRotation = CalculateRotationVariativity(seed);
            }
        }

        /// <summary>
        /// Spawns an expand sign on a locked block that has an unlocked block on at least one of
        /// its four orthogonal sides, passing those sides to the sign. In play mode this happens
        /// only in the game's main mode; in the editor it always runs.
        /// </summary>
        private void TrySpawnExpandSign(RoomCoordinates blockCoords, int blockIdx, GameObject roomBlock) {
            if (IsPlaying && !Game.IsInMainMode) {
                return;
            }

            List<BlockSide> unblockableSides = new List<BlockSide>();
            foreach (var side in SiblingBlocksSide) {
                RoomCoordinates neighbourCoords = blockCoords.GetNeighbour(side);
                if (neighbourCoords.IsInConstraints(MaxDimensions)) {
                    int neighbourIdx = neighbourCoords.ToSpiralBlockIndex(MaxDimensions);
                    bool neighbourUnlocked = blocksRuntimeData[neighbourIdx].unlocked;
                    if (neighbourUnlocked) {
                        unblockableSides.Add(side);
                    }
                }
            }

            if (unblockableSides.Any()) {
                UnblockableCell unblockableCell = UnityEngine.Object.Instantiate(this.UnblockableCellPrefab);
                unblockableCell.transform.SetParent(roomBlock.transform, false);
                unblockableCell.Initialize(blockIdx, unblockableSides);
                // Clicking the sign feeds back into StartExpand, which runs the availability and
                // wall-equipment checks before requesting expansion.
                unblockableCell.ExpandRequested += StartExpand;
                unblockableCell.gameObject.SetNoSaveFlags(true);
                // The sign is stored under blockIdx, which is the seed passed in by RebuildRoom.
                blocksRuntimeData[blockIdx].UnblockableCell = unblockableCell;
                if (Application.isPlaying) {
                    // In play mode the preview starts hidden; StartExpand later shows it only on
                    // the chosen block.
                    unblockableCell.ShowPreview(false);
                }
            }
        }

        /// <summary>
        /// Roofs are skipped in the editor and always use variation 0, so every unlocked block gets
        /// the same roof.
        /// </summary>
        private void PrepareRoof(GameObject roomBlock) {
            if (EditorMode) {
                return;
            }

            var roofObject = roomPartRoofPrefabs.GetVariation(0);
            if (roofObject != null) {
                var instantiatedRoof = Instantiate(roofObject);
                instantiatedRoof.SetNoSaveFlags(true);
                instantiatedRoof.transform.SetParent(roomBlock.transform, false);
            }
        }
        
        /// <summary>
        /// Paints every floor tile of one block. Tile coordinates are block coordinates times tiles
        /// per block plus the local tile; with 2 tiles per block, block (1,3) fills tiles (2..3,
        /// 6..7). Each tile uses the server block's sprite or the default sprite when none is
        /// given.
        /// </summary>
        private void PrepareFloor(BlockRuntimeData data, RoomCoordinates blockCoords, bool animate) {
            var floorTilesCount = this.RoomConductor.RoomSetupDataInfo.FloorTilesCount;
            var globalCoordsStart = blockCoords * floorTilesCount;
            for (var x = 0; x < floorTilesCount; ++x) {
                for (var y = 0; y < floorTilesCount; ++y) {
                    Sprite sprite = (data.Block?.GetFloorSprite(new RoomCoordinates(x, y))) ?? defaultFloorSprite;
                    var coords = new RoomCoordinates(x, y) + globalCoordsStart;
                    if (animate) {
                        // Animated tiles are painted after a random delay of up to 0.4 seconds;
                        // coords and sprite are declared inside the loop, so each delayed callback
                        // keeps its own tile.
                        DOVirtual.DelayedCall(UnityEngine.Random.value * 0.4f, () => {
                            floorBuilder.PaintTile(coords, new Identifiable<Sprite>(sprite), true);
                        });
                    }
                    else {
                        floorBuilder.PaintTile(coords, new Identifiable<Sprite>(sprite), false);    
                    }
                }
            }
        }

        /// <summary>
        /// Overhead expand icons keep following their world position only while the room is active
        /// or has never been expanded.
        /// </summary>
        public override void SetActiveState(bool state) {
            base.SetActiveState(state);
            this.UpdateActiveRoomToggles(this.IsActivated);

            if (this.expandOverheadIcon != null && this.expandOverheadIcon.icon != null) {
                this.expandOverheadIcon.icon.worldPositionProvider.enabled = this.IsActivated || this.expandLevel == 0;
            }

            if (this.expandPendingOverheadIcon != null && this.expandPendingOverheadIcon.icon != null) {
                this.expandPendingOverheadIcon.icon.worldPositionProvider.enabled = this.IsActivated || this.expandLevel == 0;
            }
        }

        /// <summary>
        /// Expands at the first block in spiral order that has an expand sign; First throws when no
        /// sign exists.
        /// </summary>
        public override void StartExpand() {
            BlockRuntimeData expandableBlock = this.blocksRuntimeData.First(data => data.UnblockableCell != null);
            StartExpand(expandableBlock.UnblockableCell.BlockIndex);
        }

        /// <summary>
        /// Checks run in order: inactive rooms are ignored, an unavailable expansion reports
        /// AvailableAtLevel, and wall equipment on the neighbouring blocks reports
        /// BlockedByWallEquipment. Only when all pass is the start request sent.
        /// </summary>
        public void StartExpand(int blockIdx) {
            if (!this.IsActivated) {
                return;
            }
            Debug.Log($"{expandAvailabilityState}");
            if (this.expandAvailabilityState == ExpandAvailabilityState.ExpandAvailable) {
                // Materialised once, because the lazy sequence is read for its count, a membership
                // test and a loop.
                int[] wallBlockingEquipmentIds = GetExpandBlockingWallEquipment(blockIdx).ToArray();
                if (wallBlockingEquipmentIds.Length > 0) {
                    Debug.Log($"Expand is blocked by wall equipment! Count: {wallBlockingEquipmentIds.Length}");
                    int selectedEquipmentId = RoomsPresenter.equipmentInteractionProvider.selectedEquipmentId;
                    // The selected piece is deselected before highlighting so its selection state
                    // does not hide the wrong-placement highlight.
                    if (selectedEquipmentId != EquipmentData.InvalidId &&
                        wallBlockingEquipmentIds.Contains(selectedEquipmentId)) {
                        RoomsPresenter.equipmentInteractionProvider.DeselectEquipmentIfSelectedRequest(
                            selectedEquipmentId);
                    }

                    foreach (var wallEquipment in wallBlockingEquipmentIds) {
                        RoomsPresenter.equipmentInteractionProvider.GetEquipmentActor(wallEquipment)
                            ?.SetWrongPlacementHighlight(5f);
                    }
                    SendOnCannotExpand(CannotExpandReason.BlockedByWallEquipment);
                    return;
                }
                // When the prepare request succeeds, only the chosen block's sign shows its
                // preview; the start request below is sent either way.
                if(SendPrepareToExpandRequest())
                {
                    CameraController cameraController = Camera.main.GetComponent<CameraController>();
                    if (cameraController != null) {
                        var lookAtPoint = cameraController.LookAtPoint;
                        var closestBlock = FindRoomBlockClosestToPosition(lookAtPoint, FindRoomBlockMode.LockedSideOnly);
                        if (closestBlock != null) {
                            var blockPosition = closestBlock.CenterWorldPosition;
                        }
                    }

                    for (var i = 0; i < this.blocksRuntimeData.Length; i++) {
                        var blockData = this.blocksRuntimeData[i];
                        var unblockableCell = blockData.UnblockableCell;
                        if (unblockableCell == null) {
                            continue;
                        }

                        unblockableCell.ShowPreview(i == blockIdx);
                    }
                }
            }
            else {
                SendOnCannotExpand(CannotExpandReason.AvailableAtLevel);
                return;
            }
            this.RequestStartExpand(blockIdx);
        }

        /// <summary>
        /// Centres the camera on the middle of the block being expanded, shifted by the camera
        /// offset for the HUD's left focus anchor, and always allows expansion. With blockSize 6,
        /// block (1,2) gives cell (6,12)+(3,3)=(9,15). No camera or a negative index skips
        /// centring.
        /// </summary>
        public override bool CheckForExpandStart(bool canExpandX, bool canExpandY, int blockIndex) {
            CameraController cameraController = Camera.main.GetComponent<CameraController>();
            if (cameraController == null || blockIndex < 0) {
                return true;
            }

            
            var blockCenter = new RoomCoordinates(RoomConductor.RoomSetupDataInfo.blockSize / 2, RoomConductor.RoomSetupDataInfo.blockSize / 2); // block center
            RoomCoordinates blockCoords = blocksRuntimeData[blockIndex].blockCoords;
            RoomCoordinates coords = new RoomCoordinates(blockCoords.x * this.RoomConductor.RoomSetupDataInfo.blockSize, blockCoords.y * this.RoomConductor.RoomSetupDataInfo.blockSize) + blockCenter;
            var worldPos = this.RoomConductor.roomObject.transform.TransformPoint(this.RoomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(coords));
            var offset = cameraController.GetWorldOffsetForNormalizedScreenPoint(
                this.gui.hud.focusPointLeft025.anchorMin);

            // Only x and z of the block's world position are used; the height is pinned to zero.
            cameraController.CenterCameraOn(new Vector3(worldPos.x + offset.x, 0, worldPos.z + offset.y));
            return true;
        }

        /// <summary>
        /// Hides every sign preview before the base class finishes the expansion.
        /// </summary>
        public override void ExpandEnded() {
            foreach (var blockData in this.blocksRuntimeData) {
                var unblockableCell = blockData.UnblockableCell;
                if (unblockableCell == null) {
                    continue;
                }

                unblockableCell.ShowPreview(false);
            }
            base.ExpandEnded();
        }
        
        /// <summary>
        /// Only the whole-room zone is handled here, by picking a point in unlocked blocks and
        /// converting it to world space through the room object's transform; other zones go to the
        /// base class.
        /// </summary>
        public override bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position) {
            if (zoneName != CharacterDestination.wholeRoom) {
                return base.GenerateRandomPointInsideZone(zoneName, out position);
            }
            if (GenerateRandomPointInsideUnlockedSpace(out RoomCoordinates spacePosition)) {
                position = this.RoomConductor.roomObject.transform.TransformPoint(this.RoomConductor.coordsMapper
                    .ConvertPositionFromRoomCooordinates(spacePosition));
                return true;
            }
            position = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Same as the world variant, but the room-space point is returned without the room
        /// object's transform.
        /// </summary>
        public override bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition) {
            if (zoneName != CharacterDestination.wholeRoom) {
                return base.GenerateRandomLocalPointInsideZone(zoneName, out localPosition);
            }
            if (GenerateRandomPointInsideUnlockedSpace(out RoomCoordinates spacePosition)) {
                localPosition = this.RoomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(spacePosition);
                return true;
            }
            localPosition = Vector3.zero;
            return false;
        }
        
        public override bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position, out Quaternion rotation) {
            if (zoneName != CharacterDestination.wholeRoom) {
                return base.GenerateRandomPointInsideZone(zoneName, out position, out rotation);
            }
            if (GenerateRandomPointInsideUnlockedSpace(out RoomCoordinates spacePosition)) {
                position = this.RoomConductor.roomObject.transform.TransformPoint(this.RoomConductor.coordsMapper
                    .ConvertPositionFromRoomCooordinates(spacePosition));
                // A random yaw about the up axis; the upper bound is kept just below 360 so the
                // range does not reach a full turn.
                rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360 - Mathf.Epsilon), Vector3.up);
                return true;
            }
            position = Vector3.zero;
            rotation = Quaternion.identity;
            return false;
        }
        
        public override bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition, out Quaternion rotation) {
            if (zoneName != CharacterDestination.wholeRoom) {
                return base.GenerateRandomLocalPointInsideZone(zoneName, out localPosition, out rotation);
            }
            if (GenerateRandomPointInsideUnlockedSpace(out RoomCoordinates spacePosition)) {
                localPosition = this.RoomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(spacePosition);
                rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360 - Mathf.Epsilon), Vector3.up);
                return true;
            }
            localPosition = Vector3.zero;
            rotation = Quaternion.identity;
            return false;
        }

        /// <summary>
        /// Picks an unlocked block uniformly, then a cell offset inside it, so small and large
        /// unlocked regions are chosen by block count, not by area. Returns false with (0,0) when
        /// no block is unlocked.
        /// </summary>
        private bool GenerateRandomPointInsideUnlockedSpace(out RoomCoordinates position) {
            BlockRuntimeData[] unlockedBlocks = blocksRuntimeData.NotNullOnly().Where(brd => brd.unlocked).ToArray();
            if (unlockedBlocks.Length > 0) {
                BlockRuntimeData block = unlockedBlocks[UnityEngine.Random.Range(0, unlockedBlocks.Length)];
                position = new RoomCoordinates(
                    block.blockCoords.x * RoomConductor.RoomSetupDataInfo.blockSize + UnityEngine.Random.Range(0, RoomConductor.RoomSetupDataInfo.blockSize - 1),
                    block.blockCoords.y * RoomConductor.RoomSetupDataInfo.blockSize + UnityEngine.Random.Range(0, RoomConductor.RoomSetupDataInfo.blockSize - 1)
                );
                return true;
            }
            position = RoomCoordinates.Zero;
            return false;
        }

        /// <summary>
        /// Without an explicit start, the search starts so that the actor is centred in the
        /// unlocked block nearest the camera's look-at point. With blockSize 6, block (1,0) and a 2
        /// by 4 actor: (6,0)+(3,3)-(1,2)=(8,1). Any missing piece falls back to the base search
        /// unchanged.
        /// </summary>
        public override EquipmentPlacement FindFreeSpaceForEquipment(IEquipmentActor actor, FindPlacementOptions placementOptions) {
            if (placementOptions.StartingSearchPosition.HasValue) {
                return base.FindFreeSpaceForEquipment(actor, placementOptions);
            }

            CameraController cameraController = Camera.main.GetComponent<CameraController>();
            if (cameraController == null) {
                return base.FindFreeSpaceForEquipment(actor, placementOptions);
            }

            Vector3 lookAtPoint = cameraController.LookAtPoint;
            BlockRuntimeData closestBlock = FindRoomBlockClosestToPosition(lookAtPoint, FindRoomBlockMode.Unlocked);
            if (closestBlock == null) {
                return base.FindFreeSpaceForEquipment(actor, placementOptions);
            }

            RoomCoordinates actorSize = actor.size;
            RoomCoordinates blockCenter = closestBlock.blockCoords;
            var blockSize = this.RoomConductor.RoomSetupDataInfo.blockSize;
            RoomCoordinates centerPoint = new RoomCoordinates(blockSize / 2, blockSize / 2);
            placementOptions.StartingSearchPosition = new RoomCoordinates(blockCenter.x * blockSize, blockCenter.y * blockSize) + centerPoint - new RoomCoordinates(actorSize.x / 2, actorSize.y / 2);
            return base.FindFreeSpaceForEquipment(actor, placementOptions);
        }

        /// <summary>
        /// Roofs are hidden while the room is active and shown otherwise; the truthiness check
        /// skips roof objects that Unity has already destroyed.
        /// </summary>
        protected override void UpdateActiveRoomToggles(bool state) {
            base.UpdateActiveRoomToggles(state);
            if (this.roofObjects != null) {
                foreach (var roof in this.roofObjects) {
                    if (roof) {
                        roof.SetActive(!state);
                    }
                }
            }
        }
        
        /// <summary>
        /// The seed is scaled, then folded by the modulus. Each step is skipped when its setting is
        /// not positive. With the defaults 1 and 3, seed 5 gives 5 % 3 = 2, which picks one of the four
        /// quarter turns about the up axis.
        /// </summary>
        private Quaternion CalculateRotationVariativity(int inputIndex) {
            if (rotationVariativityMultiplier > 0) {
                inputIndex *= rotationVariativityMultiplier;
            }

            if (rotationVariativityModulus > 0) {
                inputIndex %= rotationVariativityModulus;
            }

            return Quaternion.AngleAxis(inputIndex % 4 * 90, Vector3.up);
        }
        
        /// <summary>
        /// Converts a world point to floor tile coordinates relative to the room object. Both axes
        /// are negated, so tile x and y grow toward world -x and -z. With blockSize 6, cellSize 1
        /// and 3 tiles per block, a tile is 2 units, and an offset of (-4, 0, -6) maps to tile
        /// (2,3).
        /// </summary>
        public override RoomCoordinates GetFloorCoordinates(Vector3 worldPoint) {
            float cellSize = RoomConductor.coordsMapper.cellSize;
            var roomSetup = this.RoomConductor.RoomSetupDataInfo;
            float tileWorldSize = (roomSetup.blockSize * cellSize) / roomSetup.FloorTilesCount;
            Vector3 localPoint = worldPoint - (RoomObject.transform.position + new Vector3(0,0,0));
            return RoomCoordinates.Round(-localPoint.x / tileWorldSize, -localPoint.z / tileWorldSize);
        }

        /// <summary>
        /// Maps floor tile coordinates to a block's spiral index by integer division; with 3 tiles
        /// per block, tile (7,2) is block (2,0). Negative coordinates return -1, and no upper bound
        /// is checked here.
        /// </summary>
        public override int GetBlockIndex(RoomCoordinates coords) {
            RoomCoordinates tileCoordinates = coords;
            if (tileCoordinates.x < 0 || tileCoordinates.y < 0) {
                return -1;
            }
            
            RoomCoordinates blockCoordinates = new RoomCoordinates(tileCoordinates.x / RoomConductor.RoomSetupDataInfo.FloorTilesCount, tileCoordinates.y / RoomConductor.RoomSetupDataInfo.FloorTilesCount);
            return blockCoordinates.ToSpiralBlockIndex(MaxDimensions);
        }

        /// <summary>
        /// Returns the block, among those matching the mode, whose centre is nearest the given
        /// world position, or null when none match. The strict comparison keeps the earliest match
        /// in spiral order on ties.
        /// </summary>
        private BlockRuntimeData FindRoomBlockClosestToPosition(Vector3 worldPosition, FindRoomBlockMode findMode) {
            float resultDistance = float.MaxValue;
            BlockRuntimeData resultBlock = null;
            int sideCount = Enum.GetValues(typeof(BlockSide)).Length;

            foreach (var blockData in blocksRuntimeData) {
                bool fit = false;
                switch (findMode) {
                    case FindRoomBlockMode.Any:
                        fit = true;
                        break;
                    case FindRoomBlockMode.LockedAny:
                        if (!blockData.unlocked) {
                            fit = true;
                        }
                        break;
                    // Looks across every BlockSide value, so this mode can match through sides
                    // other than the four orthogonal ones, unlike LockedSideOnly.
                    case FindRoomBlockMode.LockedEdge:
                        for (int i = 0; i < sideCount; i++) {
                            RoomCoordinates neighbour = blockData.blockCoords.GetNeighbour((BlockSide)i);
                            if (neighbour.IsInConstraints(MaxDimensions) && blocksRuntimeData[neighbour.ToSpiralBlockIndex(MaxDimensions)].unlocked) {
                                fit = true;
                                break;
                            }
                        }
                        break;
                    case FindRoomBlockMode.LockedSideOnly:
                        foreach (var side in SiblingBlocksSide) {
                            var neighbour = blockData.blockCoords.GetNeighbour(side);
                            if (neighbour.IsInConstraints(MaxDimensions) && blocksRuntimeData[neighbour.ToSpiralBlockIndex(MaxDimensions)].unlocked) {
                                fit = true;
                                break;
                            }
                        }
                        break;
                    case FindRoomBlockMode.Unlocked:
                        if (blockData.unlocked) {
                            fit = true;
                        }
                        break;
                }

                if (fit) {
                    Vector3 center = blockData.CenterWorldPosition;
                    float distance = Vector3.Distance(center, worldPosition);
                    if (distance < resultDistance) {
                        resultDistance = distance;
                        resultBlock = blockData;
                    }
                }
            }

            return resultBlock;
        }

        /// <summary>
        /// The four orthogonal neighbours used for expand signs, diff neighbour refresh and
        /// LockedSideOnly searches.
        /// </summary>
        private static readonly BlockSide[] SiblingBlocksSide = {BlockSide.North, BlockSide.East, BlockSide.South, BlockSide.West};

        /// <summary>
        /// Lazily yields ids of wall-mounted equipment in unlocked neighbouring blocks that sit on
        /// the border with the block being expanded. For a north or south neighbour, equipment
        /// facing north or south always counts; other facings count only when their y equals the
        /// block's lower edge (block (1,2), blockSize 4 gives y 8). East and west do the same with
        /// x.
        /// </summary>
        private IEnumerable<int> GetExpandBlockingWallEquipment(int blockIdx) {
            var blockCoords = this.blocksRuntimeData[blockIdx].blockCoords;
            int allSidesCount = Enum.GetValues(typeof(BlockSide)).Length;
            for (int i = 0; i < allSidesCount; i++) {
                BlockSide side = (BlockSide)i;
                using(var adjacentEquipmentEnumerator = GetAdjacentEquipment(blockCoords.GetNeighbour(side), side).GetEnumerator()) {
                    while (adjacentEquipmentEnumerator.MoveNext()) {
                        IEquipmentActor equipment = adjacentEquipmentEnumerator.Current;
                        EquipmentPlacement equipmentPlacement = equipment?.placement.Snapshot;
                        if (equipmentPlacement == null) {
                            continue;
                        }

                        switch (side) {
                            case BlockSide.North:
                            case BlockSide.South:
                                if (equipmentPlacement.Direction == EquipmentDirection.North ||
                                    equipmentPlacement.Direction == EquipmentDirection.South) {
                                    yield return equipmentPlacement.EquipmentId;
                                }
                                else {
                                    if (equipmentPlacement.Coordinates.y == blockCoords.y * RoomConductor.RoomSetupDataInfo.blockSize) {
                                        yield return equipmentPlacement.EquipmentId;
                                    }
                                }
                                break;
                            case BlockSide.East:
                            case BlockSide.West:
                                if (equipmentPlacement.Direction == EquipmentDirection.East ||
                                    equipmentPlacement.Direction == EquipmentDirection.West) {
                                    yield return equipmentPlacement.EquipmentId;
                                }
                                else {
                                    if (equipmentPlacement.Coordinates.x == blockCoords.x * RoomConductor.RoomSetupDataInfo.blockSize) {
                                        yield return equipmentPlacement.EquipmentId;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wall-mounted equipment standing in the unlocked block at those coordinates, which lies
        /// on that side of the block being expanded; none for a locked or missing block.
        /// </summary>
        private IEnumerable<IEquipmentActor> GetAdjacentEquipment(RoomCoordinates neighbourBlockCoords, BlockSide side) {
            if (!neighbourBlockCoords.IsInConstraints(MaxDimensions) ||
                !blocksRuntimeData[neighbourBlockCoords.ToSpiralBlockIndex(MaxDimensions)].unlocked) {
                yield break;
            }

            int blockSize = this.RoomConductor.RoomSetupDataInfo.blockSize;
            RoomCoordinates origin = neighbourBlockCoords * blockSize;
            foreach (IEquipmentActor actor in this.RoomObject.GetComponentsInChildren<IEquipmentActor>()) {
                if (!actor.wallMounted || actor.placement == null) {
                    continue;
                }

                RoomCoordinates position = actor.placement.Position;
                if (position.x >= origin.x && position.x < origin.x + blockSize &&
                    position.y >= origin.y && position.y < origin.y + blockSize) {
                    yield return actor;
                }
            }
        }

        /// <summary>
        /// Filters used by FindRoomBlockClosestToPosition: any block, locked blocks, blocks beside
        /// an unlocked block on any side or on an orthogonal side, or unlocked blocks.
        /// </summary>
        private enum FindRoomBlockMode {
            Any,
            LockedAny,
            LockedEdge,
            LockedSideOnly,
            Unlocked
        }
    }
}
