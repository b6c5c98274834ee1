/*
 * Keeps a block-grid room's outer walls in step with which blocks are unlocked, and tracks sprite
 * changes on wall sectors so they can be undone or handed off. BuildWalls builds an unlock map
 * from the block list and gets the current border sectors from BorderBuilder. It compares them
 * with the borders kept from the previous call, removes walls whose border is gone, and
 * instantiates prefabs only for borders that are new. Created wall parts and their child
 * WallSector components go into shared lists, which RemoveWalls later prunes. Paint can record a
 * WallPaintStep, which Revert undoes and Commit hands out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using GalraLio.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    public class OuterWallsBuilder : IOuterWallsBuilder
    {
        /// <summary>
        /// Searched in Select for the WallSelectionBorder, including inactive children.
        /// </summary>
        private readonly Canvas uiCanvas;
        /// <summary>
        /// Resolved on the first Select call and cached for later calls.
        /// </summary>
        private WallSelectionBorder selection;
        /// <summary>
        /// A new "Walls" object is created on each BuildWalls call, and walls built during that
        /// call are parented to it.
        /// </summary>
        private GameObject wallsParent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<WallSector> sectors = new List<WallSector>();
        /// <summary>
        /// Holds one entry per instantiated prefab; RemoveWalls finds a border's wall here by its
        /// Sector.
        /// </summary>
        private readonly List<WallPart> walls = new List<WallPart>();
        /// <summary>
        /// Holds the borders from the last BuildWalls, including skipped ones (no prefab, or
        /// forbidden), so skipped borders are not retried later.
        /// </summary>
        private List<BorderSector> allBorders = new List<BorderSector>();
        /// <summary>
        /// Paint steps recorded since the last Commit or Revert, in call order.
        /// </summary>
        private readonly List<WallPaintStep> stage = new List<WallPaintStep>();

        public OuterWallsBuilder(Canvas uiCanvas)
        {
            this.uiCanvas = uiCanvas;
        }

        /// <summary>
        /// Looked up by border type for each new border, and must be set before BuildWalls runs.
        /// </summary>
        public WallPrefab[] Prefabs { get; set; }
        /// <summary>
        /// Borders listed here never get a wall.
        /// </summary>
        public BorderSectorInfo[] ForbiddenSectors { get; set; }
        /// <summary>
        /// Scene sectors repainted from a block's saved sprites on every build of that block.
        /// </summary>
        public PresetWallSector[] Presets { get; set; }

        public List<WallSector> Sectors => sectors;
        public WallSector SelectedSector { get; private set; }

        public void BuildWalls(Transform root, List<BlockRuntimeData> blocks, bool animate)
        {
            wallsParent = new GameObject("Walls");
            wallsParent.transform.SetParent(root, false);
            // First() throws on an empty list, and the room size is taken from the first block.
            var roomInfo = blocks.First().RoomConductor.RoomSetupDataInfo;
            var size = roomInfo.maxSizeInBlocks;
            var unlockMap = new bool[size.x, size.y];

            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    var coords = new RoomCoordinates(x, y);
                    // The list is indexed by spiral index, so it needs one entry per cell of
                    // maxSizeInBlocks, in that order.
                    var num = coords.ToSpiralBlockIndex(size);
                    unlockMap[x, y] = blocks[num].unlocked;
                }
            }

            var borderBuilder = new BorderBuilder();
            var newBorders = borderBuilder.Create(unlockMap);
            // Borders from the last call that are absent now lose their walls; the comparison uses
            // List.Contains.
            var wallsToRemove = allBorders.Where(sector => !newBorders.Contains(sector)).ToList();
            RemoveWalls(wallsToRemove, animate);
            // Only new borders are built, so unchanged walls keep their objects and paint.
            var wallsToCreate = newBorders.Where(sector => !allBorders.Contains(sector)).ToList();
            foreach (var block in blocks)
            {
                // Each block builds only the new borders at its own coordinates.
                BuildWallsInSector(block, wallsToCreate, animate);
            }

            // Stored after building so that the next call compares against this result.
            allBorders = newBorders;
        }

        /// <summary>
        /// Sectors with no wall in the list, such as borders skipped at build time, are ignored.
        /// </summary>
        private void RemoveWalls(List<BorderSector> wallsToRemove, bool animate)
        {
            foreach (var sector in wallsToRemove)
            {
                var wall = walls.FirstOrDefault(part => part.Sector == sector);
                if (wall == null)
                {
                    continue;
                }

                // The wall is removed from the list at once, so a later build cannot match it even
                // while it is still animating out.
                walls.Remove(wall);
                if (animate)
                {
                    // Sinks one unit below its current height over 0.9 s, then is destroyed.
                    wall.transform
                        .DOMoveY(-1f, 0.9f)
                        .SetRelative(true)
                        .OnComplete(() => UnityEngine.Object.Destroy(wall.gameObject));
                }
                else
                {
                    UnityEngine.Object.Destroy(wall.gameObject);
                }

                // Its sectors leave Sectors immediately, even while the wall is still visible.
                var wallSectors = wall.GetComponentsInChildren<WallSector>();
                foreach (var sectorObject in wallSectors)
                {
                    sectors.Remove(sectorObject);
                }
            }
        }

        public void Paint(WallSector sector, Identifiable<Sprite> sprite, bool animate, bool addToStage)
        {
            // Painting the same sprite does nothing and stages nothing.
            if (sector.Sprite == sprite.Thing)
            {
                return;
            }

            if (addToStage)
            {
                // The old sprite is recorded before it is replaced, so Revert can restore it.
                stage.Add(new WallPaintStep(sector, sector.Sprite, sprite));
            }

            sector.Sprite = sprite.Thing;
            if (animate)
            {
                // Punches the scale by 10% of the current scale over 0.35 s.
                sector.transform
                    .DOPunchScale(sector.transform.localScale * 0.1f, 0.35f)
                    .SetEase(Ease.OutExpo);
            }
        }

        public void Select(WallSector sector)
        {
            if (selection == null)
            {
                selection = uiCanvas.GetComponentInChildren<WallSelectionBorder>(true);
            }

            // A null sector hides the border, but SelectedSector keeps its previous value.
            if (sector == null)
            {
                selection.IsVisible = false;
                return;
            }

            if (!selection.IsVisible)
            {
                selection.IsVisible = true;
            }

            // Copies the sector's world position and rotation onto the border.
            selection.transform.position = sector.transform.position;
            selection.transform.rotation = sector.transform.rotation;
            SelectedSector = sector;
        }

        public void Deselect()
        {
            Select(null);
        }

        public void Revert()
        {
            // Replays steps newest first, so a sector painted A→B then B→C ends at A; steps with a
            // null From are skipped.
            foreach (var step in Enumerable.Reverse(stage).Where(step => step.From != null))
            {
                // addToStage is false, so restoring adds no new steps.
                Paint(step.Sector, new Identifiable<Sprite>(step.From), false, false);
            }

            stage.Clear();
        }

        public List<WallPaintStep> Commit()
        {
            // Returns a copy, so painting after Commit does not change the returned list.
            var result = stage.ToList();
            stage.Clear();
            return result;
        }

        public void BuildWallsInSector(BlockRuntimeData block, List<BorderSector> wallsToAdd, bool animate)
        {
            // Handles only the borders whose position equals this block's coordinates.
            var sectorsInBlock = wallsToAdd.Where(sector => sector.Position.EqualTo(block.blockCoords)).ToList();
            foreach (var sector in sectorsInBlock)
            {
                var wallPrefab = Prefabs.FirstOrDefault(info => info.border == sector.Type);
                var prefab = wallPrefab.prefab;
                // A matching prefab entry with no prefab leaves that border without a wall.
                if (prefab == null)
                {
                    continue;
                }

                // Forbidden borders stay in allBorders, so they are skipped again on later builds.
                if (ForbiddenSectors.Any(info => info.EqualsTo(sector)))
                {
                    continue;
                }

                var wall = UnityEngine.Object.Instantiate(prefab);
                wall.name = $"({block.blockCoords}) {sector.Type} ({sector.Rotation})";
                wall.gameObject.SetNoSaveFlags(true);
                wall.transform.SetParent(wallsParent.transform, false);
                // Turns by the rotation's enum value × 90 + 180 degrees about Y; for example,
                // value 1 gives 270°.
                wall.transform.localRotation = Quaternion.AngleAxis((int) sector.Rotation * 90 + 180, Vector3.up);
                wall.transform.localPosition = block.LocalPos;
                wall.Sector = sector;
                walls.Add(wall);
                if (animate)
                {
                    // From(true) starts the wall one unit lower and raises it into place over 0.3
                    // s.
                    wall.transform
                        .DOMoveY(-1f, 0.3f)
                        .From(true)
                        .SetEase(Ease.OutSine);
                }

                var wallSectors = wall.GetComponentsInChildren<WallSector>();
                foreach (var wallSector in wallSectors)
                {
                    // Each sector gets its Id from this border plus its own number before it is
                    // painted or listed.
                    wallSector.InitWith(sector);
                    sectors.Add(wallSector);
                    if (block.Block != null)
                    {
                        var wallSpecificSprite = block.Block.GetWallSprite(wallSector);
                        if (wallSpecificSprite != null)
                        {
                            // Applies the block's saved sprite without staging it.
                            Paint(wallSector, new Identifiable<Sprite>(wallSpecificSprite), animate, false);
                        }
                    }
                }

                if (sector.Type == BorderType.Full)
                {
                    // Seeds Unity's shared Random from the block and rotation, so a wall gets the
                    // same window choice on every build; for example, block (2,3) with rotation 1
                    // gives seed 2031.
                    Random.InitState(block.blockCoords.x * 1000 + block.blockCoords.y * 10 + (int) sector.Rotation);
                    // About one full wall in four has its window hidden.
                    var withoutWindow = Random.value < 0.25f;
                    if (withoutWindow)
                    {
                        var window = wall.transform.FindDeepChild("Window");
                        window?.gameObject.SetActive(false);
                    }
                }
            }

            if (block.Block == null)
            {
                return;
            }

            // Presets in this block are repainted on every build, even when no new wall was made
            // here.
            var presetsInBlock = Presets.Where(sector => sector.Id.RoomBlock == block.blockCoords);
            foreach (var presetWallSector in presetsInBlock)
            {
                var sprite = block.Block.GetWallSprite(presetWallSector);
                if (sprite != null)
                {
                    Paint(presetWallSector, new Identifiable<Sprite>(sprite), animate, false);
                }
            }
        }
    }

    /// <summary>
    /// One staged change: the sector, its sprite before the change (possibly null), and the sprite
    /// applied.
    /// </summary>
    public class WallPaintStep
    {
        public readonly WallSector Sector;
        public readonly Sprite From;
        public readonly Identifiable<Sprite> To;

        public WallPaintStep(WallSector sector, Sprite from, Identifiable<Sprite> to)
        {
            Sector = sector;
            From = from;
            To = to;
        }
    }
}
