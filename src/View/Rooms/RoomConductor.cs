/*
 * Tracks which cells of a grid room are taken, using three bitmaps: floor, wall and locked. The
 * bitmaps are sized to the setup data's maximum size, while the current size limits searches,
 * constraint checks and the grid. Callers test an equipment actor with CheckOccupationMap and
 * claim cells with AddEquipmentToOccupationMap. They later pass the returned PlacementResult to
 * RemoveEquipmentFromOccupationMap to free those cells. FindFreeSpace and FindFreeSpaceOnWall
 * spiral outward from a start cell to propose placements, and the zone methods turn named zones,
 * or the whole room, into world or local points for characters. Awake creates the bitmaps, so it
 * must run before any occupation or search call.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using MathHelpers;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.RenderHelpers;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// Awake and Start also run in the editor, which is why Start hides the grid only when
    /// Application.isPlaying is true.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("Kingdom/View/Rooms/Room Conductor")]
    [DisallowMultipleComponent]
    public class RoomConductor : MonoBehaviour
    {
        /// <summary>
        /// Awake searches for the DrawGrid and the equipment actors beneath this object.
        /// </summary>
        [Tooltip("Optional. If None - GameObject on which RoomConductor is placed will be used.")]
        public GameObject roomObject;
        /// <summary>
        /// Awake calls Update(true) on it, and its cellSize scales the grid and the whole-room
        /// points.
        /// </summary>
        public CoordsMapper coordsMapper;
        /// <summary>
        /// Supplies the initial and maximum room sizes that Awake reads; it is replaced with
        /// defaults if it deserializes as null.
        /// </summary>
        [SerializeField]
        RoomSetupData roomSetupData = new RoomSetupData();
        [ReorderableList]
        public RoomZone[] zones;
        /// <summary>
        /// Active room size in cells; it can be smaller than the bitmaps, which are always built at
        /// the maximum size.
        /// </summary>
        RoomCoordinates currentSize;
        DrawGrid drawGrid;
        /// <summary>
        /// Floor cells taken by equipment that occupies floor space.
        /// </summary>
        OccupationBitMap occupationMap;
        /// <summary>
        /// Wall cells taken by wall-mounted equipment, including each item's margin.
        /// </summary>
        OccupationBitMap wallOccupationMap;
        /// <summary>
        /// A set bit means the cell is locked: ChangeSectorAvailability writes isLocked, and
        /// CheckUnlockedCellsMap passes only when no bit in the area is set.
        /// </summary>
        OccupationBitMap unlockedCellsMap;

        public bool GridActive
        {
            // True only when the DrawGrid exists, its object is active in the hierarchy and the
            // component itself is enabled.
            get { return drawGrid != null && drawGrid.gameObject.activeInHierarchy && drawGrid.enabled; }
        }
        public Color GridColor
        {
            // White is returned when there is no grid, so callers always get a usable colour.
            get { return drawGrid != null ? drawGrid.color : Color.white; }
        }
        public RoomCoordinates RoomSize
        {
            get
            {
                return currentSize;
            }
        }
        public IRoomSetupDataInfo RoomSetupDataInfo
        {
            get
            {
                return roomSetupData;
            }
        }

        [UsedImplicitly]
        void Awake()
        {
            if (roomObject == null)
            {
                roomObject = transform.gameObject;
            }
            // GetComponentInChildren without includeInactive skips inactive objects, so the grid
            // must be active when Awake runs to be found.
            if (drawGrid == null)
            {
                drawGrid = roomObject.GetComponentInChildren<DrawGrid>();
            }
            coordsMapper.Update(true);
            // Recreates the data so the size reads below cannot fail on a null reference.
            if (roomSetupData == null)
            {
                roomSetupData = new RoomSetupData();
            }

            var setupInfo = RoomSetupDataInfo;
            currentSize = setupInfo.initialSizeInCells;
            var maxSizeInCells = setupInfo.maxSizeInCells;
            // All three maps use the maximum size, so SetCurrentSize can grow the room up to that
            // limit without reallocating them.
            occupationMap = new OccupationBitMap(maxSizeInCells.x, maxSizeInCells.y);
            wallOccupationMap = new OccupationBitMap(maxSizeInCells.x, maxSizeInCells.y);
            unlockedCellsMap = new OccupationBitMap(maxSizeInCells.x, maxSizeInCells.y);
        }

        [UsedImplicitly]
        void Start()
        {
            // In edit mode the grid stays visible for layout work.
            if (drawGrid != null && Application.isPlaying)
            {
                drawGrid.gameObject.SetActive(false);
            }


            // includeInactive is true so that actors deactivated in the prefab are found and
            // switched on here.
            var actors = roomObject.GetComponentsInChildren<IEquipmentActor>(true);
            if (actors != null)
            {
                foreach (var actor in actors)
                {
                    // this is the new way of instantiating object - to preload everything in advance.
                    // Don't forget to deactivate it in Prefab editor.
                    actor.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Changes only the bound used by checks and searches, plus the drawn grid; the bitmaps
        /// keep their size and contents.
        /// </summary>
        public void SetCurrentSize(RoomCoordinates size)
        {
            currentSize = size;
            UpdateGrid();
        }
        /// <summary>
        /// Checks only for collisions in the floor and wall maps, not for room constraints or
        /// locked cells, and then claims the cells. For example, a floor actor at (2,3) with
        /// oriented size 2x1 sets cells (2,3) and (3,3). The returned result records the claimed
        /// areas, so removal does not need the actor.
        /// </summary>
        public PlacementResult AddEquipmentToOccupationMap(IEquipmentActor actor)
        {
            var placement = actor.placement;
            var floorPosition = placement.Position;
            var floorSize = actor.orientedSize;

            var occupiesFloorSpace = actor.occupiesFloorSpace;
            var wallMounted = actor.wallMounted;

            // An actor that neither sits on the floor nor hangs on a wall has nothing to claim.
            if (!occupiesFloorSpace && !wallMounted) { return new PlacementResult(PlacementResult.OccupationState.NoOccupation); }
            // Both collision checks run before any Set, so a failed wall check leaves the floor
            // map untouched.
            if (occupiesFloorSpace && occupationMap.IsAnyOccupied(floorPosition.x, floorPosition.y, floorSize.x, floorSize.y)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }
            var wallPosition = actor.wallPositionWithMargin;
            var wallSize = actor.orientedWallSizeWithMargin;
            if (wallMounted && wallOccupationMap.IsAnyOccupied(wallPosition.x, wallPosition.y, wallSize.x, wallSize.y)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }

            // An unused part is recorded with a Zero origin and size, so freeing it later covers
            // no cells.
            RoomCoordinates occupiedFloorSpaceOrigin, occupiedFloorSpaceSize;
            if (occupiesFloorSpace)
            {
                occupiedFloorSpaceOrigin = floorPosition;
                occupiedFloorSpaceSize = floorSize;
                occupationMap.Set(floorPosition.x, floorPosition.y, floorSize.x, floorSize.y, true);
            }
            else
            {
                occupiedFloorSpaceOrigin = RoomCoordinates.Zero;
                occupiedFloorSpaceSize = RoomCoordinates.Zero;
            }
            RoomCoordinates occupiedWallSpaceOrigin, occupiedWallSpaceSize;
            if (wallMounted)
            {
                occupiedWallSpaceOrigin = wallPosition;
                occupiedWallSpaceSize = wallSize;
                wallOccupationMap.Set(wallPosition.x, wallPosition.y, wallSize.x, wallSize.y, true);
            }
            else
            {
                occupiedWallSpaceOrigin = RoomCoordinates.Zero;
                occupiedWallSpaceSize = RoomCoordinates.Zero;
            }
            // At this point at least one flag is true: both flags give OccupiesFloorAndWall,
            // otherwise the floor flag picks OccupiesFloor and the remaining case is OccupiesWall.
            return new PlacementResult(occupiesFloorSpace && wallMounted ? PlacementResult.OccupationState.OccupiesFloorAndWall : (occupiesFloorSpace ? PlacementResult.OccupationState.OccupiesFloor : PlacementResult.OccupationState.OccupiesWall), occupiedFloorSpaceOrigin, occupiedFloorSpaceSize, occupiedWallSpaceOrigin, occupiedWallSpaceSize);
        }
        /// <summary>
        /// Frees the floor and wall cells that AddEquipmentToOccupationMap took (an unused part has
        /// zero size).
        /// </summary>
        public void RemoveEquipmentFromOccupationMap(PlacementResult occupied)
        {
            occupationMap.Set(occupied.OccupationMapPosition.x, occupied.OccupationMapPosition.y, occupied.OccupationMapOrientedSize.x, occupied.OccupationMapOrientedSize.y, false);
            wallOccupationMap.Set(occupied.WallOccupationMapPosition.x, occupied.WallOccupationMapPosition.y, occupied.WallOccupationMapOrientedSize.x, occupied.WallOccupationMapOrientedSize.y, false);
        }
        /// <summary>
        /// Read-only counterpart of AddEquipmentToOccupationMap that can also apply the room bound
        /// and lock checks; its result carries only the state, with no areas.
        /// </summary>
        public PlacementResult CheckOccupationMap(IEquipmentActor actor, bool alsoCheckConstraints = true)
        {
            var placement = actor.placement;
            var floorPosition = placement.Position;
            var floorSize = actor.orientedSize;

            var occupiesFloorSpace = actor.occupiesFloorSpace;
            var wallMounted = actor.wallMounted;

            // The constraint and lock checks come before the occupation flags, so even an actor
            // that occupies nothing is Invalid if it lies outside the current size or on a locked
            // cell.
            if (alsoCheckConstraints && !floorPosition.IsInConstraints(floorSize, currentSize)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }
            // The lock test uses only the floor rectangle, even for wall-mounted actors.
            if (alsoCheckConstraints && !CheckUnlockedCellsMap(floorPosition, floorSize)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }


            if (!occupiesFloorSpace && !wallMounted) { return new PlacementResult(PlacementResult.OccupationState.NoOccupation); }
            if (occupiesFloorSpace && occupationMap.IsAnyOccupied(floorPosition.x, floorPosition.y, floorSize.x, floorSize.y)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }

            var wallPosition = actor.wallPositionWithMargin;
            var wallSize = actor.orientedWallSizeWithMargin;
            if (wallMounted && wallOccupationMap.IsAnyOccupied(wallPosition.x, wallPosition.y, wallSize.x, wallSize.y)) { return new PlacementResult(PlacementResult.OccupationState.Invalid); }

            return new PlacementResult(occupiesFloorSpace && wallMounted ? PlacementResult.OccupationState.OccupiesFloorAndWall : (occupiesFloorSpace ? PlacementResult.OccupationState.OccupiesFloor : PlacementResult.OccupationState.OccupiesWall));
        }

        /// <summary>
        /// Resizes the map only when the maximum size has changed, then calls Reset(false), which
        /// under the set-means-locked rule leaves every cell unlocked.
        /// </summary>
        public void ResetUnlockedCellsMap()
        {
            var maxSize = RoomSetupDataInfo.maxSizeInCells;
            if (unlockedCellsMap.sizeX != maxSize.x || unlockedCellsMap.sizeY != maxSize.y)
            {
                unlockedCellsMap.Resize(maxSize.x, maxSize.y);
            }
            unlockedCellsMap.Reset(false);
        }
        /// <summary>
        /// Pass true to lock the rectangle and false to unlock it.
        /// </summary>
        public void ChangeSectorAvailability(RoomCoordinates origin, RoomCoordinates size, bool isLocked)
        {
            unlockedCellsMap.Set(origin.x, origin.y, size.x, size.y, isLocked);
        }
        /// <summary>
        /// True only when no cell in the rectangle is locked.
        /// </summary>
        public bool CheckUnlockedCellsMap(RoomCoordinates origin, RoomCoordinates orientedSize)
        {
            return !unlockedCellsMap.IsAnyOccupied(origin.x, origin.y, orientedSize.x, orientedSize.y);
        }
        /// <summary>
        /// True only when every cell is locked, so a partly locked area fails both this check and
        /// CheckUnlockedCellsMap.
        /// </summary>
        public bool IsSectorLocked(RoomCoordinates origin, RoomCoordinates orientedSize)
        {
            return unlockedCellsMap.IsAllOccupied(origin.x, origin.y, orientedSize.x, orientedSize.y);
        }

        /// <summary>
        /// Walks cells in spiral order around a start cell and keeps the nearest valid placement,
        /// stopping at the first valid candidate that is farther than the best one found. Heading 0
        /// means the normal size and 1 means the rotated size when rotation is allowed. With
        /// NoRotate set, InitialHeading is kept, and an even heading uses the normal size while an
        /// odd heading uses the rotated size.
        /// </summary>
        public EquipmentPlacement FindFreeSpace(RoomCoordinates size, FindPlacementOptions placementOptions)
        {
            if (!size.IsValidSize) { return EquipmentPlacement.Invalid; }

            // The start is clamped into the current room, so in a 10x8 room a start of (12,-3)
            // becomes (9,0); with no start the search begins at (0,0).
            var center = placementOptions.StartingSearchPosition.HasValue
                ? new RoomCoordinates(Math.Max(0, Math.Min(currentSize.x - 1, placementOptions.StartingSearchPosition.Value.x)), Math.Max(0, Math.Min(currentSize.y - 1, placementOptions.StartingSearchPosition.Value.y)))
                : RoomCoordinates.Zero;
            // The spiral area is twice the larger distance from the center to either edge, so it
            // reaches the far side: center (9,0) in a 10x8 room gives 18 by 16.
            var matrixSizeX = Math.Max(currentSize.x - center.x, center.x) * 2;
            var matrixSizeY = Math.Max(currentSize.y - center.y, center.y) * 2;

            var firstTryPlacement = EquipmentPlacement.Invalid;
            var lowestMetric = float.MaxValue;
            foreach (var point in Spiral2DIterator.Iterate(matrixSizeX, matrixSizeY))
            {
                var placement = EquipmentPlacement.Invalid;
                // Spiral points are offsets added to the center, so some fall outside the room and
                // are skipped by the validity test.
                var coords = new RoomCoordinates(point.x + center.x, point.y + center.y);

                if (!coords.IsValid) { continue; }

                // The normal size is tried when rotation is allowed, or when NoRotate is set with
                // an even heading.
                if (!placementOptions.NoRotate || placementOptions.InitialHeading % 2 == 0) // try Normal Size
                {
                    if (coords.x + size.x <= currentSize.x && coords.y + size.y <= currentSize.y)
                    {
                        // NoObjectsCollisions skips only the floor map; locked cells are always
                        // refused.
                        if (placementOptions.NoObjectsCollisions || !occupationMap.IsAnyOccupied(coords.x, coords.y, size.x, size.y))
                        {
                            if (!unlockedCellsMap.IsAnyOccupied(coords.x, coords.y, size.x, size.y))
                            {
                                placement = new EquipmentPlacement(coords, !placementOptions.NoRotate ? 0 : placementOptions.InitialHeading);
                            }
                        }
                    }
                }
                // The rotated size is tried only if no placement was found yet, and then either
                // when rotation is allowed and the footprint is not square (a square turned gives
                // the same footprint), or when NoRotate is set with an odd heading.
                if (!placement.IsValid() && (!placementOptions.NoRotate ? (size.x != size.y) : (placementOptions.InitialHeading % 2 != 0))) // try Rotated Size if rotation wasn't tried in previous step
                {
                    var sizeRotated = size.SizeRotated;
                    if (coords.x + sizeRotated.x <= currentSize.x && coords.y + sizeRotated.y <= currentSize.y)
                    {
                        if (placementOptions.NoObjectsCollisions || !occupationMap.IsAnyOccupied(coords.x, coords.y, sizeRotated.x, sizeRotated.y))
                        {
                            if (!unlockedCellsMap.IsAnyOccupied(coords.x, coords.y, sizeRotated.x, sizeRotated.y))
                            {
                                placement = new EquipmentPlacement(coords, !placementOptions.NoRotate ? 1 : placementOptions.InitialHeading);
                            }
                        }
                    }
                }

                if (!placement.IsValid()) { continue; }
                // Using <= lets a later candidate at an equal distance replace the earlier one.
                var metric = RoomCoordinates.Distance(center, placement.Position);
                if (!firstTryPlacement.IsValid() || metric <= lowestMetric)
                {
                    firstTryPlacement = placement;
                    lowestMetric = metric;
                }
                else
                {
                    // The first valid placement that is farther than the best one ends the search.
                    break;
                }
            }
            return firstTryPlacement;
        }
        /// <summary>
        /// Returns the first cell and heading that pass every test, with no distance comparison.
        /// For each spiral cell it tries all four headings, starting at InitialHeading. The wall
        /// strip must be unlocked, and the row or column just beyond it must be fully locked or lie
        /// past the room edge.
        /// </summary>
        public EquipmentPlacement FindFreeSpaceOnWall(RoomCoordinates size, RoomCoordinates wallSize, RoomCoordinates wallSizeWithMargin, FindPlacementOptions placementOptions, bool occupiesFloorSpace)
        {
            if (!size.IsValidSize) { return EquipmentPlacement.Invalid; }

            // Half the extra width that the margin adds on each side, so a wall 2 cells wide with
            // a margin width of 4 gives 1, and the wall-map check starts one cell earlier and
            // spans 4 cells; an odd difference is rounded down by integer division.
            var wallMargin = (wallSizeWithMargin.x - wallSize.x) / 2;

            var sizeRotated = size.SizeRotated;
            var wallSizeRotated = wallSize.SizeRotated;
            var wallSizeWithMarginRotated = wallSizeWithMargin.SizeRotated;

            var center = placementOptions.StartingSearchPosition.HasValue
                ? new RoomCoordinates(Math.Max(0, Math.Min(currentSize.x - 1, placementOptions.StartingSearchPosition.Value.x)), Math.Max(0, Math.Min(currentSize.y - 1, placementOptions.StartingSearchPosition.Value.y)))
                : RoomCoordinates.Zero;
            var matrixSizeX = Math.Max(currentSize.x - center.x, center.x) * 2;
            var matrixSizeY = Math.Max(currentSize.y - center.y, center.y) * 2;

            foreach (var point in Spiral2DIterator.Iterate(matrixSizeX, matrixSizeY))
            {
                var coords = new RoomCoordinates(point.x + center.x, point.y + center.y);

                if (!coords.IsValid) { continue; }
                for (var mountedRotation = 0; mountedRotation < 4; mountedRotation++)
                {
                    // The headings cycle from the initial one, so an InitialHeading of 3 tries 3,
                    // 0, 1 and 2.
                    var rotation = (placementOptions.InitialHeading + mountedRotation) % 4;
                    switch (rotation)
                    {
                        // Top.
                        case 0:
                            {
                                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
                                if (coords.x + size.x <= currentSize.x && coords.y + size.y <= currentSize.y)
                                {
                                    // The margin widens the checked area along x, because in this
                                    // heading the wall runs horizontally.
                                    if (placementOptions.NoObjectsCollisions || !wallOccupationMap.IsAnyOccupied(coords.x - wallMargin, coords.y, wallSizeWithMargin.x, wallSizeWithMargin.y))
                                    {
                                        if (placementOptions.NoObjectsCollisions || !occupiesFloorSpace || !occupationMap.IsAnyOccupied(coords.x, coords.y, size.x, size.y))
                                        {
                                            if (!unlockedCellsMap.IsAnyOccupied(coords.x, coords.y, wallSize.x, wallSize.y))
                                            {
                                                // At y == 0 the room edge acts as the wall;
                                                // otherwise the row just below the strip, y-1, must
                                                // be entirely locked.
                                                if (coords.y == 0 || unlockedCellsMap.IsAllOccupied(coords.x, coords.y - 1, wallSize.x, 1))
                                                {
                                                    return new EquipmentPlacement(coords.x, coords.y, rotation);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Left.
                        case 1:
                            {
                                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
                                if (coords.x + sizeRotated.x <= currentSize.x && coords.y + sizeRotated.y <= currentSize.y)
                                {
                                    // This heading uses the rotated footprint, so the margin
                                    // extends along y instead of x.
                                    if (placementOptions.NoObjectsCollisions || !wallOccupationMap.IsAnyOccupied(coords.x, coords.y - wallMargin, wallSizeWithMarginRotated.x, wallSizeWithMarginRotated.y))
                                    {
                                        if (placementOptions.NoObjectsCollisions || !occupiesFloorSpace || !occupationMap.IsAnyOccupied(coords.x, coords.y, sizeRotated.x, sizeRotated.y))
                                        {
                                            if (!unlockedCellsMap.IsAnyOccupied(coords.x, coords.y, wallSizeRotated.x, wallSizeRotated.y))
                                            {
                                                // At x == 0 the room edge acts as the wall;
                                                // otherwise the column at x-1 beside the strip must
                                                // be entirely locked.
                                                if (coords.x == 0 || unlockedCellsMap.IsAllOccupied(coords.x - 1, coords.y, 1, wallSizeRotated.y))
                                                {
                                                    return new EquipmentPlacement(coords.x, coords.y, rotation);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Bottom.
                        case 2:
                            {
                                // The wall strip lies on the far side of the footprint: with
                                // size.y 3, wallSize.y 1 and coords.y 4, it sits on row 6.
                                var placementYOnWall = coords.y + (size.y - wallSize.y);
                                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
                                if (coords.x + size.x <= currentSize.x && coords.y + size.y <= currentSize.y)
                                {
                                    if (placementOptions.NoObjectsCollisions || !wallOccupationMap.IsAnyOccupied(coords.x - wallMargin, coords.y, wallSizeWithMargin.x, wallSizeWithMargin.y))
                                    {
                                        if (placementOptions.NoObjectsCollisions || !occupiesFloorSpace || !occupationMap.IsAnyOccupied(coords.x, coords.y, size.x, size.y))
                                        {
                                            if (!unlockedCellsMap.IsAnyOccupied(coords.x, placementYOnWall, wallSize.x, wallSize.y))
                                            {
                                                // In that example row 7 must be fully locked, or it
                                                // must lie at or beyond the current room height.
                                                if (placementYOnWall + 1 >= currentSize.y || unlockedCellsMap.IsAllOccupied(coords.x, placementYOnWall + 1, wallSize.x, 1))
                                                {
                                                    return new EquipmentPlacement(coords.x, coords.y, rotation);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // Right.
                        case 3:
                            {
                                // Same idea along x for the rotated footprint: the wall strip is
                                // the last wallSizeRotated.x columns of the item.
                                var placementXOnWall = coords.x + (sizeRotated.x - wallSizeRotated.x);
                                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
                                if (coords.x + sizeRotated.x <= currentSize.x && coords.y + sizeRotated.y <= currentSize.y)
                                {
                                    if (placementOptions.NoObjectsCollisions || !wallOccupationMap.IsAnyOccupied(coords.x, coords.y - wallMargin, wallSizeWithMarginRotated.x, wallSizeWithMarginRotated.y))
                                    {
                                        if (placementOptions.NoObjectsCollisions || !occupiesFloorSpace || !occupationMap.IsAnyOccupied(coords.x, coords.y, sizeRotated.x, sizeRotated.y))
                                        {
                                            if (!unlockedCellsMap.IsAnyOccupied(placementXOnWall, coords.y, wallSizeRotated.x, wallSizeRotated.y))
                                            {
                                                // The column after the strip must be fully locked,
                                                // unless the strip already touches the room's right
                                                // edge.
                                                if (placementXOnWall + 1 >= currentSize.x || unlockedCellsMap.IsAllOccupied(placementXOnWall + 1, coords.y, 1, wallSizeRotated.y))
                                                {
                                                    return new EquipmentPlacement(coords.x, coords.y, rotation);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            // Every cell in the spiral area failed under all four headings.
            return EquipmentPlacement.Invalid;
        }

        public void AnimateGrid(Color fromColor, Color toColor, float time)
        {
            if (ReferenceEquals(drawGrid, null)) { return; }
            drawGrid.Animate(fromColor, toColor, time);
        }
        public void SetGridColor(Color color)
        {
            if (ReferenceEquals(drawGrid, null)) { return; }
            drawGrid.SetColor(color);
        }

        /// <summary>
        /// Uses the first zone with a matching name and maps its 2D position onto the floor plane,
        /// with y becoming z at height 0. A real zone with the same name as wholeRoom therefore
        /// takes precedence over the fallback.
        /// </summary>
        public bool GetZoneCenter(string zoneName, out Vector3 position)
        {
            foreach (var zone in zones.Where(z => z.name == zoneName))
            {
                var localPosition = zone.position;
                position = transform.TransformPoint(new Vector3(localPosition.x, 0, localPosition.y));
                return true;
            }

            // by convention if zone with a given name not found, try to process the name as "wholeRoom"
            if (zoneName == CharacterDestination.wholeRoom)
            {
                // Center of the current room, so 10x8 cells with cellSize 1 give the local point
                // (5,0,4) before it is transformed to world space.
                position = transform.TransformPoint(new Vector3(coordsMapper.cellSize * currentSize.x * 0.5f, 0, coordsMapper.cellSize * currentSize.y * 0.5f));
                return true;
            }

            position = default(Vector3);
            return false;
        }
        public bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position)
        {
            var matchingZones = zones.Where(z => z.name == zoneName).ToArray();
            var matchingZonesCount = matchingZones.Length;
            if (matchingZonesCount > 0)
            {
                // When names repeat, one zone is picked at random, since the integer Random.Range
                // excludes its upper bound and so covers every index.
                var zone = matchingZonesCount > 1 ? matchingZones.ElementAt(UnityEngine.Random.Range(0, matchingZonesCount)) : matchingZones.First();
                position = transform.TransformPoint(zone.GenerateRandomPointInsideZone());
                return true;
            }
            if (zoneName == CharacterDestination.wholeRoom)
            {
                // Uniform point over the current room's floor rectangle, measured from the room's
                // local origin.
                position = transform.TransformPoint(new Vector3(UnityEngine.Random.Range(0, coordsMapper.cellSize * currentSize.x), 0, UnityEngine.Random.Range(0, coordsMapper.cellSize * currentSize.y)));
                return true;
            }
            position = default(Vector3);
            return false;
        }
        public bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position, out Quaternion rotation)
        {
            var matchingZones = zones.Where(z => z.name == zoneName).ToArray();
            var matchingZonesCount = matchingZones.Length;
            if (matchingZonesCount > 0)
            {
                float angle;
                var zone = matchingZonesCount > 1 ? matchingZones.ElementAt(UnityEngine.Random.Range(0, matchingZonesCount)) : matchingZones.First();
                var localDestinationPoint = zone.GenerateRandomPointInsideZone(out angle);
                rotation = Quaternion.AngleAxis(angle, Vector3.up);
                position = transform.TransformPoint(localDestinationPoint);
                return true;
            }
            if (zoneName == CharacterDestination.wholeRoom)
            {
                position = transform.TransformPoint(new Vector3(UnityEngine.Random.Range(0, coordsMapper.cellSize * currentSize.x), 0, UnityEngine.Random.Range(0, coordsMapper.cellSize * currentSize.y)));
                // A random yaw about the vertical axis, kept just below a full turn.
                rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360f - Mathf.Epsilon), Vector3.up);
                return true;
            }
            position = default(Vector3);
            rotation = default(Quaternion);
            return false;
        }

        /// <summary>
        /// Same as GetZoneCenter, in the room's local space.
        /// </summary>
        public bool GetZoneCenterLocal(string zoneName, out Vector3 position)
        {
            // Converts the world result back through the same transform, so the fallback rules of
            // GetZoneCenter still apply.
            if (GetZoneCenter(zoneName, out position))
            {
                position = transform.InverseTransformPoint(position);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as GenerateRandomPointInsideZone, in the room's local space.
        /// </summary>
        public bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition)
        {
            if (GenerateRandomPointInsideZone(zoneName, out localPosition))
            {
                localPosition = transform.InverseTransformPoint(localPosition);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the position is converted back; the rotation stays as the zone or random yaw
        /// produced it.
        /// </summary>
        public bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition, out Quaternion rotation)
        {
            if (GenerateRandomPointInsideZone(zoneName, out localPosition, out rotation))
            {
                localPosition = transform.InverseTransformPoint(localPosition);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only SetCurrentSize calls this, so until then the grid keeps whatever size the DrawGrid
        /// already had.
        /// </summary>
        void UpdateGrid()
        {
            if (drawGrid != null)
            {
                drawGrid.SetSize(currentSize.x, currentSize.y, coordsMapper.cellSize);
            }
        }
    }
}
