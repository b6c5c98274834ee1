using System.Linq;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Rooms.Types;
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
        // The shop's customize button opens floor painting on the tile under the camera; the
        // player drags floor 2 (200 coins) from the list onto that tile, agrees to buy it, and the
        // club's floor keeps it.
        [Fact]
        public void A_floor_dragged_onto_the_selected_tile_is_bought_and_laid_in_the_club()
        {
            using (var game = new StartedGame(level: 2, coins: 1000))
            {
                var customize = OpenCustomize(game);
                var club = game.Get<IRoomManager>().GetView(RoomType.Club);
                var tile = club.FloorPainter.SelectedTile;
                var floor = customize.GetComponentsInChildren<InteriorDraggable>().First(d => d.ItemViewModel.Data.Id == 2);

                // Over the tile (tiles are 0.2 wide); the player first says no in the dialog, which
                // costs nothing and keeps the tile selected, then drags it again and confirms.
                var point = club.RoomObject.transform.position + new Vector3(-tile.x, 0f, -tile.y) * 0.2f;
                Drag(game, floor, point).Cancel();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<ModalDialogViewModel>() == null && customize.ShowShop));
                Assert.Equal(tile, club.FloorPainter.SelectedTile);
                Assert.Equal(1000, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                floor = customize.GetComponentsInChildren<InteriorDraggable>().First(d => d.ItemViewModel.Data.Id == 2);
                DragAndBuy(game, floor, point);

                Assert.Equal(800, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                var block = game.Get<IRoomManager>().Get(RoomType.Club).Blocks.Single(b => b.Index == club.GetBlockIndex(tile));
                Assert.Equal(new[] { 2 }, block.Serialize().floorTiles.Where(id => id != RoomBlock.UnpaintedId));
            }
        }

        // Walls: the walls tab takes the camera to the wall nearest the screen's middle and
        // selects it; the player drags wall 2 (150 coins) onto it (the wall under the finger is
        // found by a ray), agrees to buy it, and the club keeps it after a restart.
        [Fact]
        public void A_wall_dragged_onto_the_selected_wall_is_bought_laid_and_kept_after_a_restart()
        {
            using (var game = new StartedGame(level: 2, coins: 1000))
            {
                var customize = OpenCustomize(game);
                customize.CurrentTab = (int) GymCustomizationType.WallPainting;
                var sector = game.Get<IRoomManager>().GetView(RoomType.Club).WallsBuilder.SelectedSector;
                Assert.True(game.RunUntil(() => !CameraController.instance.IsAutoMoving));
                var wall = customize.GetComponentsInChildren<InteriorDraggable>().First(d => d.ItemViewModel.Data is WallShopItem && d.ItemViewModel.Data.Id == 2);

                DragAndBuy(game, wall, sector.transform.position);

                Assert.Equal(850, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                var id = sector.Id;
                game.ComeBack();
                var room = game.Get<IRoomManager>().Get(RoomType.Club);
                var block = room.Blocks.Single(b => b.Index == id.RoomBlock.ToSpiralBlockIndex(room.SetupData.maxSizeInBlocks));
                Assert.Equal(2, block.Serialize().walls[id.SerializedValue()]);
                // The wall is drawn with its style again.
                var laid = game.Get<IRoomManager>().GetView(RoomType.Club).WallsBuilder.Sectors.Single(sector => sector.Id.Equals(id));
                Assert.NotNull(laid.Sprite);
            }
        }

        // The shop's customize button: the customize window, painting floors first.
        private static GymCustomizeViewModel OpenCustomize(StartedGame game)
        {
            game.Gui.hud.Get<ShopHudButton>().GetComponent<Button>().onClick.Invoke();
            var shop = game.Gui.xshop.GetComponent<ShopWindowViewModel>();
            Assert.True(game.RunUntil(() => shop.CategoriesShown));
            shop.SwitchToCustomize();
            GymCustomizeViewModel customize = null;
            Assert.True(game.RunUntil(() => (customize = Object.FindObjectOfType<GymCustomizeViewModel>()) != null && customize.IsCustomizingFloors));
            return customize;
        }

        // The finger pulls the item out of the list, then over the point, and lets go; the player
        // agrees to buy it.
        private static void DragAndBuy(StartedGame game, InteriorDraggable item, Vector3 point)
        {
            Drag(game, item, point).Confirm();
            Assert.True(game.RunUntil(() => item.ItemViewModel.Data.AlreadyBought));
        }

        // The finger pulls the item out of the list, then over the point (a point of the UI canvas
        // that shows on screen where the point does), and lets go: the dialog asks to buy it.
        private static ModalDialogViewModel Drag(StartedGame game, InteriorDraggable item, Vector3 point)
        {
            var onScreen = Camera.main.WorldToScreenPoint(point);
            var onCanvas = ((CameraController) CameraController.instance).UiCamera.ScreenToWorldPoint(new Vector3(onScreen.x, onScreen.y, 10f));
            var start = item.transform.position;
            var offset = item.StartDrag(start);
            item.OnTouchDown();
            item.MoveTo(start + item.transform.TransformVector(Vector3.right * 3f), offset, null);
            item.MoveTo(onCanvas, offset, null);
            item.OnTouchUp();
            item.FinishDrag(null);

            ModalDialogViewModel dialog = null;
            Assert.True(game.RunUntil(() => (dialog = Object.FindObjectOfType<ModalDialogViewModel>()) != null && dialog.OnConfirm != null));
            return dialog;
        }
    }
}
