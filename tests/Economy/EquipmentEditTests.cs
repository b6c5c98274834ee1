/*
 * Tests edit mode for placed equipment with a simulated finger. A save puts equipment type 10 at
 * (4,4) and type 1 at (1,1). A held press enters edit mode, and finger moves drag the type 10
 * piece. The placement icons then rotate, confirm and sell it, and the confirm window completes
 * the sale. The manager is cast to LogicEquipmentManagerGame to read its edit state, placements
 * and sell price.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using System.Linq;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Rooms;
using MyGym.Host;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class EquipmentEditTests
    {
        // A finger held on a placed plant starts its edit mode and drags it across the floor,
        // where the treadmill's cells refuse it (no confirm) and the next free ones take it; then its
        // rotate and confirm icons turn it and keep it there; held again, its sell icon and the
        // dialog's confirm button sell it for half its price, which frees its cell.
        [Fact]
        public void A_plant_held_down_is_moved_and_turned_in_edit_mode_and_then_sold_for_half_its_price()
        {
            using (var game = new StartedGame(level: 2, coins: 100))
            {
                SavedGym.WithEquipment(game, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[10], roomName = RoomType.Club,
                    position = new RoomCoordinates(4, 4), state = EquipmentState.Idle
                }, new EquipmentData
                {
                    id = 11, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club,
                    position = new RoomCoordinates(1, 1), state = EquipmentState.Idle
                });
                var manager = (LogicEquipmentManagerGame) game.Get<IEquipmentManager>();
                var icons = Object.FindObjectOfType<PresentationEquipmentManagerGame>().equipmentPlacementIcon;
                var plant = Object.FindObjectsOfType<EquipmentActor>().Single(actor => actor.id == 10);
                // The confirm button comes from the shared placement icon instance, and its
                // interactable flag shows whether the current cells accept the piece.
                var confirm = icons.instance.transform.Find("confirmButton").GetComponent<Button>();
                var finger = new Finger();

                // A press on the piece's screen point is held while RunUntil lets game time pass,
                // until the manager enters edit mode.
                finger.Press(Camera.main.WorldToScreenPoint(plant.position));
                Assert.True(game.RunUntil(() => manager.isInEditMode));
                var start = plant.position;
                // Dragging to start + (0.2, 0, 0.2) puts the piece at (2,2), where the type 1
                // equipment's cells refuse it, so confirm stays disabled.
                finger.MoveTo(Camera.main.WorldToScreenPoint(start + new Vector3(0.2f, 0f, 0.2f)));
                Assert.Equal(new RoomCoordinates(2, 2), plant.placement.Position);
                Assert.False(confirm.interactable);
                // Dragging the other way, to start - 0.15 on x and z, reaches free cells and
                // enables confirm again.
                finger.MoveTo(Camera.main.WorldToScreenPoint(start + new Vector3(-0.15f, 0f, -0.15f)));
                Assert.True(confirm.interactable);
                finger.Release();
                icons.instance.onRotateClick.Invoke();
                icons.instance.onConfirmClick.Invoke();

                // Confirming ends edit mode. The stored placement then holds (5,5) and heading 1
                // from the single rotation.
                Assert.False(manager.isInEditMode);
                var placement = manager.FindEquipment(10).placement;
                Assert.Equal(new RoomCoordinates(5, 5), placement.Position);
                Assert.Equal(1, placement.Heading);

                finger.Press(Camera.main.WorldToScreenPoint(plant.position));
                Assert.True(game.RunUntil(() => manager.isInEditMode));
                finger.Release();
                // The sell price is read while the piece still exists, because FindEquipment
                // returns null for it after the sale.
                int price = manager.GetSellPrice(10).Amount;
                icons.instance.onSellClick.Invoke();
                Assert.True(game.Gui.confirmWnd.isVisible);
                // The sell icon only opens the confirm window; the sale happens when its confirm
                // button is pressed.
                game.Gui.confirmWnd.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();

                Assert.Equal(75, price);
                Assert.Null(manager.FindEquipment(10));
                // FindFreeSpace, searching with (1,1) from the piece's old position, returns that
                // same position, which shows the cell was freed.
                Assert.Equal(placement.Position, plant.roomConductor.FindFreeSpace(new RoomCoordinates(1, 1), new FindPlacementOptions { StartingSearchPosition = placement.Position }).Position);
                // The wallet started at 100 coins and must gain exactly the sell price.
                Assert.Equal(100 + price, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            }
        }
    }
}
