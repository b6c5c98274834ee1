/*
 * Runs floor painting in the gym customize window. On start it binds to the club room's floor
 * painter and fills the item list with one draggable entry per floor shop item. Dragging an item
 * paints tiles once the drag has crossed the selected tile, and fills gaps between distant drag
 * samples. Tapping a bought item paints only the selected tile, and screen taps move the
 * selection. Only tiles in unlocked blocks can be selected or painted. Commit hands the painter's
 * recorded steps to the room and remembers the selected tile so that a later revert can restore
 * the selection.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.Shared.Utils;
using GalraLio.Shared.Views.UI;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public class FloorPaintingMode : GymPaintingMode
    {
        private IFloorBuilder painter;
        /// <summary>
        /// Tile from the previous drag sample, used to detect jumps. It stays InvalidPosition until
        /// the first valid sample arrives.
        /// </summary>
        private RoomCoordinates previousPoint = RoomCoordinates.InvalidPosition;
        /// <summary>
        /// Selection to restore on revert. It is updated on taps, on the initial focus and on each
        /// commit.
        /// </summary>
        private RoomCoordinates lastSelectedTile = RoomCoordinates.InvalidPosition;

        public FloorPaintingMode(GymCustomizeViewModel viewModel) : base(viewModel)
        {
        }

        public override GymCustomizationType Type => GymCustomizationType.FloorPainting;

        public override bool IsCustomizingFloors => true;

        public override void Start()
        {
            base.Start();
            // Room, RoomView and painter are assigned here and used by every later handler, so
            // Start must run before any input reaches this mode.
            Room = RoomManager.Get<ClubRoom>();
            RoomView = RoomManager.GetView(RoomType.Club);
            painter = RoomView.FloorPainter;
            CenterCameraIfNeeded();

            var interiorShopItems = ShoppingProvider.DefaultShop.GetItems<FloorShopItem>();
            List<TypedDraggableOptions> paintItems = new List<TypedDraggableOptions>();
            
            foreach (var item in interiorShopItems)
            {
                // Only FloorShopItem items are listed, but the options are typed to
                // InteriorShopItem so the handlers take that base type. Locked items are shown
                // disabled, and sprites are fetched only when requested.
                var options = new TypedDraggableOptions<InteriorShopItem>
                {
                    Thing = item,
                    Sprite = () => item.GetSprite(),
                    Enabled = !item.GetLock().IsLocked,
                    IsNew = item.IsNew,
                    OnItemSeen = () => { ShoppingProvider.MarkNewItemsAsSeen(item.Type, item.Id); }
                };
                options.Dragging += OnItemDragging;
                options.DragStarted += OnItemDragStarted;
                options.TouchUp += OnTouchUp;
                options.Tapped += OnItemTapped;
                paintItems.Add(options);
            }

            ViewModel.UpdatePool(paintItems);
        }

        /// <summary>
        /// Unbought items do nothing here. A bought one paints just the selected tile, finishes the
        /// painting step, then returns the panels to shop mode.
        /// </summary>
        private async void OnItemTapped(InteriorShopItem item)
        {
            if (item.AlreadyBought)
            {
                var painter = this.painter;
                painter.PaintTile(painter.SelectedTile, new Identifiable<Sprite>(item.Id, await item.GetSprite()));
                await CompletePaintingPart(item);
                ViewModel.SwitchToShopMode();
            }
        }

        /// <summary>
        /// The painting step is completed only if the drag reached the selected tile. The flag is
        /// cleared and shop mode restored either way, so the next drag must pass over the selected
        /// tile again before it paints.
        /// </summary>
        private async void OnTouchUp(InteriorShopItem item)
        {
            if (ItemHitSelectedTile)
            {
                await CompletePaintingPart(item);
                
            }
            ItemHitSelectedTile = false;
            ViewModel.SwitchToShopMode();
        }

        protected override void RevertChanges()
        {
            // The tile saved at the last commit or tap is reselected before reverting, so the
            // selection returns along with the floor.
            painter.Select(lastSelectedTile);
            painter.Revert();
        }

        protected override void CommitAndSave()
        {
            // Stored before committing so that a later revert reselects this tile.
            lastSelectedTile = painter.SelectedTile;
            List<FloorPaintStep> patch = painter.Commit();
            Room.CommitFloorChanges(patch);
        }

        /// <summary>
        /// Selects the tile under the screen centre if it lies in an unlocked block and keeps the
        /// camera position. Otherwise it moves the camera to the home focus and selects the tile
        /// there, which is InvalidPosition if that block is locked too.
        /// </summary>
        protected override CameraMovement PrepareInitialCameraFocus(Vector3 centerPointOnFloor)
        {
            var result = new CameraMovement
            {
                Zoom = 1
            };
            var tile = GetFloorTileCoordinates(centerPointOnFloor);
            if (tile != RoomCoordinates.InvalidPosition)
            {
                painter.Select(tile);
                lastSelectedTile = tile;
            }
            else
            {
                result.Position = RoomView.HomeFocusPosition;
                var coordinates = GetFloorTileCoordinates(RoomView.HomeFocusPosition);
                painter.Select(coordinates);
                lastSelectedTile = coordinates;
            }

            return result;
        }

        /// <summary>
        /// Samples off the floor or on locked blocks are ignored entirely, and previousPoint is
        /// left unchanged for them. Painting begins only once a sample lands on the selected tile,
        /// and ItemHitSelectedTile then stays set until touch up.
        /// </summary>
        protected override async void ProcessItemDrag(IUiDragGoal uiDragGoal, InteriorShopItem interiorShopItem,
            Vector3 point)
        {
            RoomCoordinates floorCoordinates = GetFloorTileCoordinates(GetWorldPointOnFloorUnder(point));
            if (floorCoordinates == RoomCoordinates.InvalidPosition)
            {
                return;
            }

            if (painter.SelectedTile == floorCoordinates)
            {
                ItemHitSelectedTile = true;
            }

            if (ItemHitSelectedTile)
            {
                Sprite sprite = await interiorShopItem.GetSprite();

                // A fast drag can skip tiles between samples. If the previous tile is valid, not
                // adjacent and not the same tile, every tile LineFrom yields is painted instead of
                // the single tile.
                if (previousPoint != RoomCoordinates.InvalidPosition &&
                    !previousPoint.IsNeighbourTo(floorCoordinates) &&
                    previousPoint != floorCoordinates)
                {
                    foreach (var point2 in floorCoordinates.LineFrom(previousPoint))
                    {
                        painter.PaintTile(point2,
                            new Identifiable<Sprite>(interiorShopItem.Id, sprite));
                    }
                }
                else
                {
                    painter.PaintTile(floorCoordinates,
                        new Identifiable<Sprite>(interiorShopItem.Id, sprite));
                }

                // The selection follows the brush, so the next sample counts as hitting the
                // selected tile.
                painter.Select(floorCoordinates);
            }

            // Updated even when nothing is painted, so line filling starts from the last sample
            // seen.
            previousPoint = floorCoordinates;
        }

        /// <summary>
        /// Taps off the floor or on locked blocks leave the selection unchanged.
        /// </summary>
        public override void OnScreenTap(Gesture gesture)
        {
            var tapPoint = gesture.position;
            var tile = GetFloorTileCoordinates(GetWorldPointOnFloorUnder(tapPoint));
            if (tile != RoomCoordinates.InvalidPosition)
            {
                painter.Select(tile);
                lastSelectedTile = tile;
            }
        }

        /// <summary>
        /// Vector3.negativeInfinity marks a point with no floor under it. Tiles in locked blocks
        /// also map to InvalidPosition, so callers need only one check.
        /// </summary>
        private RoomCoordinates GetFloorTileCoordinates(Vector3 floorPoint)
        {
            if (floorPoint.Equals(Vector3.negativeInfinity))
            {
                return RoomCoordinates.InvalidPosition;
            }

            var tileCoordinates = RoomView.GetFloorCoordinates(floorPoint);
            var blockIndex = RoomView.GetBlockIndex(tileCoordinates);

            if (!Room.IsBlockUnlocked(blockIndex))
            {
                return RoomCoordinates.InvalidPosition;
            }

            return tileCoordinates;
        }

        public override void CleanUp()
        {
            // The base resets the zoom limits.
            base.CleanUp();
            // Clears the painter's selection when leaving this mode.
            painter.Select(RoomCoordinates.InvalidPosition);
        }
    }
}
