/*
 * Wall-painting mode for the club room. Start gets the room, its view and walls builder, frames
 * the camera on the nearest visible wall sector, and fills the view model pool with one draggable
 * option per wall shop item, each wired to the drag, release and tap handlers. During a drag,
 * sectors under the pointer are painted once the pointer has reached the selected sector. On
 * release, or on a tap with an owned item, the base purchase flow commits or reverts the builder.
 * lastSelectedSector holds the selection that a revert restores.
 */
using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.Shared.Utils;
using GalraLio.Shared.Views.UI;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public class WallPaintingMode : GymPaintingMode
    {
        private IOuterWallsBuilder builder;
        /// <summary>
        /// Sector selected at the last commit, camera framing or tap; RevertChanges selects it
        /// again.
        /// </summary>
        private WallSector lastSelectedSector;

        public WallPaintingMode(GymCustomizeViewModel viewModel) : base(viewModel)
        {
        }

        public override GymCustomizationType Type => GymCustomizationType.WallPainting;

        public override bool IsCustomizingWalls => true;

        public override void Start()
        {
            base.Start();
            Room = RoomManager.Get<Logic.Rooms.Types.ClubRoom>();
            RoomView = RoomManager.GetView(RoomType.Club);
            builder = RoomView.WallsBuilder;

            CenterCameraIfNeeded();

            // One option per wall item; Enabled comes from the item's lock state.
            var shopItems = ShoppingProvider.DefaultShop.GetItems<Logic.Shop.Items.WallShopItem>();
            var options = new List<TypedDraggableOptions>();
            foreach (var shopItem in shopItems)
            {
                var opt = new TypedDraggableOptions<Logic.Shop.Items.InteriorShopItem>
                {
                    Thing = shopItem,
                    Sprite = () => shopItem.GetSprite(),
                    Enabled = !shopItem.GetLock().IsLocked,
                    IsNew = shopItem.IsNew,
                    OnItemSeen = () => ShoppingProvider.MarkNewItemsAsSeen(shopItem.Type, shopItem.Id),
                };
                // All four handlers are attached per option, so each event reports which item
                // raised it.
                opt.Dragging += OnItemDragging;
                opt.DragStarted += OnItemDragStarted;
                opt.TouchUp += OnTouchUp;
                opt.Tapped += OnItemTapped;
                options.Add(opt);
            }

            ViewModel.UpdatePool(options);
        }

        private async void OnItemTapped(InteriorShopItem item)
        {
            // Taps on items not yet owned are ignored; those can only be applied by dragging.
            if (!item.AlreadyBought)
            {
                return;
            }

            builder.Paint(builder.SelectedSector, new Identifiable<Sprite>(item.Id, await item.GetSprite()), true, true);
            await CompletePaintingPart(item);
            // The mode goes back to shop mode after the purchase flow resolves.
            ViewModel.SwitchToShopMode();
        }

        protected override void RevertChanges()
        {
            // Selection is restored before Revert so the builder ends on the sector that was
            // selected at the last commit, camera framing or tap.
            builder.Select(lastSelectedSector);
            builder.Revert();
        }

        protected override void CommitAndSave()
        {
            // Remembered first so a later revert returns to this sector.
            lastSelectedSector = builder.SelectedSector;
            Room.CommitWallChanges(builder.Commit());
        }

        protected override CameraMovement PrepareInitialCameraFocus(Vector3 centerPointOnFloor)
        {
            // Fixed zoom of 0.8 for the opening frame.
            var camera = new CameraMovement {Zoom = 0.8f};
            var closestSectors = builder.Sectors
                .Where(sector => sector.IsCurrentlyVisible)
                .OrderBy(sector => (sector.transform.position - centerPointOnFloor).sqrMagnitude)
                .ToList();
            // First throws when no sector is currently visible.
            var firstSector = closestSectors.First();
            camera.Position = firstSector.transform.position;
            // The nearest visible sector becomes both the selection and the revert target.
            builder.Select(firstSector);
            lastSelectedSector = firstSector;
            return camera;
        }

        private async void OnTouchUp(InteriorShopItem item)
        {
            // Only drags that reached the selected sector go through the buy or commit flow.
            if (ItemHitSelectedTile)
            {
                await CompletePaintingPart(item);
            }

            // Reset for the next drag.
            ItemHitSelectedTile = false;
            ViewModel.SwitchToShopMode();
        }

        protected override void ProcessItemDrag(IUiDragGoal uiDragGoal, InteriorShopItem item, Vector3 screenPoint)
        {
            var thingsOnPoint = GetWallsUnderScrrenPoint(screenPoint);
            if (!thingsOnPoint.Any())
            {
                return;
            }

            // Painting starts at the selected sector. For example, if hits are [A, selected B, C],
            // A is skipped and B and C are painted, with C ending up selected. The flag stays
            // true, so later frames of the same drag paint any sector under the pointer.
            foreach (var tile in thingsOnPoint)
            {
                if (tile == builder.SelectedSector)
                {
                    ItemHitSelectedTile = true;
                }

                if (!ItemHitSelectedTile) continue;
                builder.Paint(tile, new Identifiable<Sprite>(item.Id, ViewModel.ActiveSprite));
                builder.Select(tile);
            }
        }

        public override void OnScreenTap(Gesture gesture)
        {
            // A tap selects the first wall sector hit and records it as the revert target.
            var stuffOfTile = GetWallsUnderScrrenPoint(gesture.position);
            var sector = stuffOfTile.FirstOrDefault();
            if (sector != null)
            {
                builder.Select(sector);
                lastSelectedSector = sector;
            }
        }

        private List<WallSector> GetWallsUnderScrrenPoint(Vector2 screenPoint)
        {
            var ray = Camera.main.ScreenPointToRay(screenPoint);
            // Hits whose transform has no WallSector are dropped; RaycastAll gives no guaranteed
            // order.
            var thingsOnPoint = Physics.RaycastAll(ray)
                .Select(hit => hit.transform.GetComponent<WallSector>())
                .Where(comp => comp != null).ToList();
            return thingsOnPoint;
        }

        public override void CleanUp()
        {
            // The base resets the zoom limits.
            base.CleanUp();
            // Runs after the base cleanup so the wall selection is cleared when the mode exits.
            builder.Deselect();
        }
    }
}
