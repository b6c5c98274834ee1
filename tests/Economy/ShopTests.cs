using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class ShopTests
    {
        // The shop's bike is previewed on a free place of the club, off the treadmill the
        // save holds where a first piece goes, and its confirm icon pays its 450 coins and places
        // it, assembling.
        [Fact]
        public void A_bike_bought_in_the_shop_is_placed_in_the_club_and_paid()
        {
            using (var game = new StartedGame(level: 2, coins: 1000))
            {
                SavedGym.WithEquipment(game, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club,
                    position = new RoomCoordinates(2, 2), state = EquipmentState.Idle
                });
                var manager = game.Get<IEquipmentManager>();
                BuyAndConfirm(game, shop =>
                {
                    shop.ShowEquipment();
                    shop.CurrentItems.OfType<EquipmentShopItemViewModel>().First(i => i.Data.Id == 2).OnBuyClicked();
                });

                Assert.Equal(550, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                var bike = manager.equipment.Values.Single(e => e.estateType.id == 2);
                Assert.Equal(RoomType.Club, bike.roomName);
                Assert.Equal(EquipmentState.Assembling, bike.state);
                Assert.True(bike.placement.IsValid());
                Assert.False(Mathf.Abs(bike.placement.Position.x - 2) < 2 && Mathf.Abs(bike.placement.Position.y - 2) < 2);
            }
        }

        // With a wall decor: the shop's mirror (level 3, 500 coins) is previewed against a
        // wall of the club, the east side of its first block where block 1 is locked, and its
        // confirm icon pays and hangs it there: its wall cell is taken, its floor cell stays free.
        [Fact]
        public void A_mirror_bought_in_the_shop_hangs_on_a_wall_of_the_club()
        {
            using (var game = new StartedGame(level: 3, coins: 1000))
            {
                var manager = game.Get<IEquipmentManager>();
                var club = GameObject.Find("Club").GetComponent<RoomConductor>();
                BuyAndConfirm(game, shop =>
                {
                    shop.ShowDecor();
                    shop.CurrentItems.OfType<DecorShopItemViewModel>().First(i => i.Data.Id == 12).OnBuyClicked();
                });

                Assert.Equal(500, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                var mirror = manager.equipment.Values.Single(e => e.estateType.id == 12);
                Assert.Equal(new RoomCoordinates(5, 2), mirror.placement.Position);
                Assert.Equal(3, mirror.placement.Heading);
                Assert.True(club.IsSectorLocked(new RoomCoordinates(6, 2), RoomCoordinates.One));
                var wallSearch = new FindPlacementOptions { StartingSearchPosition = new RoomCoordinates(5, 2), InitialHeading = 3 };
                Assert.NotEqual(new RoomCoordinates(5, 2), club.FindFreeSpaceOnWall(RoomCoordinates.One, RoomCoordinates.One, RoomCoordinates.One, wallSearch, false).Position);
                Assert.Equal(new RoomCoordinates(5, 2), club.FindFreeSpace(RoomCoordinates.One, new FindPlacementOptions { StartingSearchPosition = new RoomCoordinates(5, 2) }).Position);
            }
        }

        /// <summary>
        /// The player opens the shop, taps a buy button there (tapBuy picks the category and the
        /// item), and the placement icon's confirm once the item is previewed.
        /// </summary>
        internal static void BuyAndConfirm(StartedGame game, System.Action<ShopWindowViewModel> tapBuy)
        {
            game.Gui.hud.Get<ShopHudButton>().GetComponent<Button>().onClick.Invoke();
            var shop = game.Gui.xshop.GetComponent<ShopWindowViewModel>();
            Assert.True(game.RunUntil(() => shop.CategoriesShown));
            tapBuy(shop);
            var icons = Object.FindObjectOfType<PresentationEquipmentManagerGame>().equipmentPlacementIcon;
            Assert.True(game.RunUntil(() => icons.instance.gameObject.activeSelf));
            icons.instance.onConfirmClick.Invoke();
        }
    }
}
