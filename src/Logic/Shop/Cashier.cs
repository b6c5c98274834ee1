/*
 * Buys a shop item for the player. It first tries to pay the listed price outright. If the player
 * can't afford it and the caller allows it, it offers through a modal dialog to cover the missing
 * currencies with fit bucks. On success it charges the profile, calls the item's OnItemBought hook
 * and dispatches ItemBought. Every other path returns false.
 */
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.MyGym.Logic.Currencies;

using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.Shop
{
    public class Cashier : ICashier
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IModalDialog ModalDialog { get; set; }
        [Inject] public ItemBought ItemBought { get; set; }

        public async Task<bool> TryToBuy<T>(T item, bool allowBuyForFitbucks) where T : ShopItem
        {
            // Unavailable items are rejected before any money check.
            if (!item.AvailableToBuy)
                return false;

            MoneyInfo moneyInfo = new MoneyInfo(item.Category, item.Name);

            if (PlayerProfile.CanSpend(item.Price))
            {
                PlayerProfile.SpendMoney(item.Price, moneyInfo);
                item.OnItemBought();
                ItemBought.Dispatch(item);
                return true;
            }

            // Without permission to convert, an unaffordable item simply fails.
            if (!allowBuyForFitbucks)
                return false;

            var priceShortage = PlayerProfile.GetPriceShortage(item.Price);
            // A shortage in non-currency resources can't be covered by conversion, so the purchase
            // fails.
            if (priceShortage.Resources.Any())
                return false;

            var fb = priceShortage.FitBucks();
            // If fit bucks themselves are short, converting other currencies can't help, so the
            // purchase fails.
            if (fb != null)
            {
                FireNotEnoughFitBucks(item.Price);
                return false;
            }

            var currencies = priceShortage.Currencies;
            // Each short currency is converted to its fit-buck value and summed; shortages worth 3
            // and 5 fit bucks give a total of 8.
            int totalBucksToPay = currencies.Sum(currency => currency.ToFitBucks().Amount);
            if (await ModalDialog.ProposeToBuyWithBucks(priceShortage.Currencies, totalBucksToPay))
            {
                var itemPrice = new ItemPrice(totalBucksToPay.Of<FitBucks>());
                // The fit-buck charge is logged under the category with a "(with conversion)"
                // suffix, and the price itself is only charged if this first charge succeeds.
                if (PlayerProfile.SpendMoney(itemPrice, new MoneyInfo(
                    string.Format("{0} (with conversion)", item.Category), item.Name)))
                {
                    // Charges the amounts GetAvailableAmounts returns for the price, logged with
                    // the original category and name.
                    PlayerProfile.SpendMoney(PlayerProfile.GetAvailableAmounts(item.Price), moneyInfo);
                    item.OnItemBought();
                    ItemBought.Dispatch(item);
                    return true;
                }
            }

            return false;
        }

        private void FireNotEnoughFitBucks(ItemPrice price)
        {
            // Passes the full price to SpendMoney with empty category and name and a false third
            // argument; the caller then returns false.
            PlayerProfile.SpendMoney(price, new MoneyInfo(string.Empty, string.Empty), false);
        }
    }
}
