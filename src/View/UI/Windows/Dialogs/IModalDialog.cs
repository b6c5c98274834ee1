/*
 * Declares modal dialogs that each return the user's answer as a Task<bool>. They cover a general
 * request, buying an interior item, buying with bucks to cover a currency shortage at a given
 * price, buying trainer equipment and a warning about revoking consent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public interface IModalDialog
    {
        Task<bool> AskUser(DialogRequest request);
        Task<bool> ProposeToBuyItem(InteriorShopItem shopItem);
        Task<bool> ProposeToBuyWithBucks(List<ICurrency> shortage, int price);
        Task<bool> ProposeToBuyEquipForTrainer(EstateType equipment);

        Task<bool> WarningAboutPersonalDataConsentRevoke();
    }
}
