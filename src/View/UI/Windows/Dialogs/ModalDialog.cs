/*
 * Turns dialog requests into awaitable yes/no answers. Each method dispatches a window request
 * whose confirm and cancel callbacks complete a TaskCompletionSource, so callers get true for
 * confirm and false for cancel. The Propose and Warning methods build a localized DialogRequest
 * and route it through AskUser. ProposeToBuyWithBucks is the exception: it opens the separate
 * bucks window with the shortage list and price.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class ModalDialog : IModalDialog
    {
        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        public Task<bool> AskUser(DialogRequest request)
        {
            // The returned task completes only when the window invokes one of the two callbacks.
            var tcs = new TaskCompletionSource<bool>();
            WindowWithOptionsRequest.Dispatch(new WindowTypes.ModalDialog(), new ModalDialogOptions()
            {
                Request = request,
                OnConfirm = () => tcs.SetResult(true),
                OnCancel = () => tcs.SetResult(false)
            });
            return tcs.Task;
        }

        public async Task<bool> ProposeToBuyItem(InteriorShopItem shopItem)
        {
            DialogRequest request = new DialogRequest
            {
                Header = Loc.Get("confirmDoYouLikeColors"),
                Message = Loc.Get("confirmletsPaintGym"),
                Icon = await shopItem.GetSprite(),
                ShowCancel = true,
                Price = shopItem.Price,
                ShowFloorBrush = !shopItem.ShowWallPreview,
                ShowWallBrush = shopItem.ShowWallPreview,
            };
            return await AskUser(request);
        }
        
        public Task<bool> ProposeToBuyWithBucks(List<ICurrency> shortage, int price)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The shortage list is passed through unchanged, and price becomes the window's
            // FitBucksAmount.
            WindowWithOptionsRequest.Dispatch(new BuyWithBucks(), new BuyWithBucksWindowOptions()
            {
                Shortage = shortage,
                FitBucksAmount = price,
                OnConfirm = () => tcs.SetResult(true),
                OnCancel = () => tcs.SetResult(false)
            });
            return tcs.Task;
        }
        public async Task<bool> ProposeToBuyEquipForTrainer(EstateType equipment)
        {
            DialogRequest request = new DialogRequest
            {
                Header = Loc.Get("msgEquipForTrainHeader"),
                Message = Loc.Get("msgEquipForTrainMessage"),
                Icon = ResourcesProvider.GetEquipmentIcon(equipment.locNameId), 
                ConfirmText = Loc.Get("idOk"), 
                ShowCancel = true
            };
            return await AskUser(request);
        }

        public async Task<bool> WarningAboutPersonalDataConsentRevoke()
        {
            DialogRequest request = new DialogRequest
            {
                Header = Loc.Get("msgRevokeAccessWarningHeader"),
                Message = Loc.Get("msgRevokeAccessWarningMessage"),
                Icon = Icons.General.Warning,
                ConfirmText = Loc.Get("idRevoke"),
                ShowCancel = true
            };
            return await AskUser(request);
        }
    }
}
