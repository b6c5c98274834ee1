using System.Linq;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Customize;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.Shared.Views.UI;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class PaintTests
    {
        // Job 7: the shop's customize button opens floor painting on the tile under the camera; the
        // player drags floor 2 (200 coins) from the list onto that tile, agrees to buy it, and the
        // club's floor keeps it.
        [Fact]
        public void A_floor_dragged_onto_the_selected_tile_is_bought_and_laid_in_the_club()
        {
            using (var game = new StartedGame(level: 2, coins: 1000))
            {
                game.Gui.hud.Get<ShopHudButton>().GetComponent<Button>().onClick.Invoke();
                var shop = game.Gui.xshop.GetComponent<ShopWindowViewModel>();
                Assert.True(game.RunUntil(() => shop.CategoriesShown));
                shop.SwitchToCustomize();
                GymCustomizeViewModel customize = null;
                Assert.True(game.RunUntil(() => (customize = Object.FindObjectOfType<GymCustomizeViewModel>()) != null && customize.IsCustomizingFloors));
                var club = game.Get<IRoomManager>().GetView(RoomType.Club);
                var tile = club.FloorPainter.SelectedTile;
                var floor = customize.GetComponentsInChildren<InteriorDraggable>().First(d => d.ItemViewModel.Data.Id == 2);

                // The finger pulls the floor out of the list, then over the tile (a point of the UI
                // canvas that shows on screen where the tile does; tiles are 0.2 wide), and lets go.
                var onFloor = club.RoomObject.transform.position + new Vector3(-tile.x, 0f, -tile.y) * 0.2f;
                var onScreen = Camera.main.WorldToScreenPoint(onFloor);
                var onCanvas = ((CameraController) CameraController.instance).UiCamera.ScreenToWorldPoint(new Vector3(onScreen.x, onScreen.y, 10f));
                var start = floor.transform.position;
                var offset = floor.StartDrag(start);
                floor.OnTouchDown();
                floor.MoveTo(start + floor.transform.TransformVector(Vector3.right * 3f), offset, null);
                floor.MoveTo(onCanvas, offset, null);
                floor.OnTouchUp();
                floor.FinishDrag(null);

                ModalDialogViewModel dialog = null;
                Assert.True(game.RunUntil(() => (dialog = Object.FindObjectOfType<ModalDialogViewModel>()) != null && dialog.OnConfirm != null));
                dialog.Confirm();

                Assert.True(game.RunUntil(() => floor.ItemViewModel.Data.AlreadyBought));
                Assert.Equal(800, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                var block = game.Get<IRoomManager>().Get(RoomType.Club).Blocks.Single(b => b.Index == club.GetBlockIndex(tile));
                Assert.Equal(new[] { 2 }, block.Serialize().floorTiles.Where(id => id != RoomBlock.UnpaintedId));
            }
        }
    }
}
