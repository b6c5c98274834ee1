/*
 * Base class for customization modes where the player drags a shop item onto the room to paint it.
 * Subclasses decide how the camera is framed, how a drag changes the room, and how changes are
 * committed or reverted. This class sends drag events to the view model and turns world points
 * into screen points. When a painting step finishes, an owned item is committed at once; otherwise
 * the player is asked to buy it, and the change is reverted if they decline or the purchase fails.
 * Camera setup caps zoom, and CleanUp lifts that cap.
 */
using System.Threading.Tasks;
using HedgehogTeam.EasyTouch;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.Shared.Utils;
using GalraLio.Shared.Views.UI;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public abstract class GymPaintingMode : GymCustomizationMode
    {
        /// <summary>
        /// Horizontal plane through the origin (y = 0), used as the floor by
        /// GetWorldPointOnFloorUnder.
        /// </summary>
        private readonly Plane plane = new Plane(Vector3.up, Vector3.zero);
        /// <summary>
        /// Subclasses set this during a drag once the item reaches the selected target, and read it
        /// on release to decide whether the step is completed.
        /// </summary>
        protected bool ItemHitSelectedTile;
        [Inject] public IModalDialog ModalDialog { get; set; }

        [Inject] public ICashier Cashier { get; set; }

        protected GymPaintingMode(GymCustomizeViewModel viewModel) : base(viewModel)
        {
        }

        protected abstract void RevertChanges();

        protected abstract void CommitAndSave();

        protected abstract CameraMovement PrepareInitialCameraFocus(Vector3 centerPointOnFloor);

        protected abstract void ProcessItemDrag(IUiDragGoal uiDragGoal, InteriorShopItem interiorShopItem, Vector3 screenPoint);

        protected async Task CompletePaintingPart(InteriorShopItem item)
        {
            // Owned items skip the dialog and the cashier entirely.
            if (item.AlreadyBought)
            {
                CommitAndSave();
                return;
            }

            // The customization UI is hidden before the purchase dialog is awaited.
            ViewModel.HideAll();
            var confirmed = await ModalDialog.ProposeToBuyItem(item);
            // Because of short-circuit evaluation, TryToBuy runs only when the player confirmed; a
            // declined dialog counts as not bought.
            var bought = confirmed && await Cashier.TryToBuy(item);
            if (bought)
            {
                CommitAndSave();
            }
            else
            {
                RevertChanges();
            }
        }

        /// <summary>
        /// Cap passed to LimitCameraZoom while a painting mode frames the camera.
        /// </summary>
        private float zoomLimit => 0.55f;

        /// <summary>
        /// async void, so the drag carries on while the sprite loads, and ActiveSprite keeps its
        /// previous value until the task completes.
        /// </summary>
        protected async void OnItemDragStarted(InteriorShopItem item)
        {
            ViewModel.SwitchToPaintMode();
            var vm = ViewModel;
            vm.ActiveSprite = await item.GetSprite();
        }

        protected void OnItemDragging(IUiDragGoal uiDragGoal, InteriorShopItem interiorShopItem, Vector3 point)
        {
            // Subclasses receive the point in screen space via the UI camera, while the hint is
            // placed at the original world point.
            ProcessItemDrag(uiDragGoal, interiorShopItem, WorldToScreenPoint(point));
            ViewModel.HintPosition = point;
        }

        protected Vector3 WorldToScreenPoint(Vector3 point)
        {
            return CameraController.instance.UiCamera.WorldToScreenPoint(point);
        }

        #region Camera

        protected void CenterCameraIfNeeded()
        {
            var camera = CameraController.instance;
            // Screen centre in pixels, e.g. 1920x1080 gives (960, 540).
            var mainSenterOnScreen = new Vector2(Screen.width, Screen.height) / 2f;
            var centerPointOnFloor = GetWorldPointOnFloorUnder(mainSenterOnScreen);
            camera.Animate(PrepareInitialCameraFocus(centerPointOnFloor));
            camera.LimitCameraZoom(zoomLimit);
        }

        protected Vector3 GetWorldPointOnFloorUnder(Vector2 screenPoint)
        {
            var ray = Camera.main.ScreenPointToRay(screenPoint);
            if (plane.Raycast(ray, out var enter))
            {
                var hitPoint = ray.GetPoint(enter);
                return hitPoint;
            }

            // When the ray is parallel to or points away from the floor, negativeInfinity is
            // returned as the result.
            return Vector3.negativeInfinity;
        }

        #endregion

        public override void CleanUp()
        {
            // The null-conditional lets cleanup run when no camera controller instance exists.
            CameraController.instance?.ResetZoomLimits();
        }
    }
}
