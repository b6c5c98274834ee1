using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Presentation.Facades;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class EquipmentEditTests
    {
        [Fact]
        public void A_placed_plant_is_turned_in_edit_mode_and_then_sold_for_half_its_price()
        {
            using (var game = new StartedGame(level: 2, coins: 100))
            {
                SavedGym.WithEquipment(game, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[10], roomName = RoomType.Club,
                    position = new RoomCoordinates(3, 3), state = EquipmentState.Idle
                });
                var manager = (LogicEquipmentManagerGame) game.Get<IEquipmentManager>();
                var icons = Object.FindObjectOfType<PresentationEquipmentManagerGame>().equipmentPlacementIcon;

                // A long press on the plant ends in the edit request; then its rotate and confirm icons.
                Assert.True(manager.EditEquipmentRequest(10));
                icons.instance.onRotateClick.Invoke();
                icons.instance.onConfirmClick.Invoke();

                Assert.False(manager.isInEditMode);
                Assert.Equal(1, manager.FindEquipment(10).placement.Heading);

                // Its sell icon, then the dialog's confirm button.
                Assert.True(manager.EditEquipmentRequest(10));
                int price = manager.GetSellPrice(10).Amount;
                icons.instance.onSellClick.Invoke();
                Assert.True(game.Gui.confirmWnd.isVisible);
                game.Gui.confirmWnd.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();

                Assert.Equal(75, price);
                Assert.Null(manager.FindEquipment(10));
                Assert.Equal(100 + price, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            }
        }
    }
}
