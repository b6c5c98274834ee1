using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class RepairTests
    {
        [Fact]
        public void A_broken_treadmill_tapped_starts_its_repair_and_the_skip_panel_finishes_it_for_bucks()
        {
            using (var game = new StartedGame(level: 3, fitBucks: 10))
            {
                SavedGym.WithEquipment(game, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club,
                    position = new RoomCoordinates(3, 3), state = EquipmentState.Broken
                });
                var manager = game.Get<IEquipmentManager>();
                var actor = Object.FindObjectOfType<PresentationEquipmentManagerGame>().GetEquipmentActor(10);

                // The broken icon over the treadmill.
                actor.overheadUIIcon.GetComponent<SingleActionIcon>().onClick.Invoke();

                var treadmill = manager.FindEquipment(10);
                Assert.Equal(EquipmentState.Repairing, treadmill.state);
                int price = treadmill.SkipCost.value;
                var skipPanel = game.Gui.hud.skipPanel;
                Assert.True(skipPanel.IsShown);
                skipPanel.transform.Find("skipButton").GetComponent<Button>().onClick.Invoke();

                Assert.True(game.RunUntil(() => treadmill.state == EquipmentState.Idle));
                Assert.Equal(2, price);
                Assert.Equal(10 - price, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
