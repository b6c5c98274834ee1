/*
 * Handles a failed store purchase. It maps the product id to a default-shop InAppItem and logs the
 * failure. For a known item and any reason except user cancellation, it sends an analytics event
 * and queues a localized modal. The failure reason selects a fragment of the localization keys,
 * and the reasons grouped as errors add a button that dispatches a support request.
 * InAppTransactionFailed is dispatched at the end in every case, including cancellations and
 * unknown products.
 */
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class PurchaseFailedCommand : strange.extensions.command.impl.Command
    {
        [Inject] public Product Product { get; set; }
        [Inject] public PurchaseFailureReason FailureReason { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }
        [Inject] public ShoppingProvider ShoppingProvider { get; set; }
        [Inject] public IModalConfirmWindow ModalConfirmWindow { get; set; }
        [Inject] public InAppTransactionFailed InAppTransactionFailed { get; set; }
        [Inject] public ContactSupportRequest ContactSupportRequest { get; set; }

        public override void Execute()
        {
            var item = FindBankShopItemByIapProductId(Product.definition.id);
            
            Debug.Log(string.Format("LogicShop: Purchase failed. IAP Product ID: {0}, Item: {1} ({2}), ", 
                Product.definition.id, item?.Id ?? -1, item == null ? "?" : item.Name) +
                          $"Failure reason: {FailureReason}.");

            // User cancellations and unmatched products get no analytics event and no modal.
            if (item!= null && FailureReason != PurchaseFailureReason.UserCancelled)
            {
                Analytics.GameEvent("In-App purchase Failed", "Reason", FailureReason.ToString());

                var message = string.Empty;
                var isSupportMsgRequiered = false;
                // Each case sets the key fragment. A reason not listed keeps an empty fragment,
                // which gives keys such as "InAppPurchaseFailureReasonHeader".
                switch (FailureReason)
                {
                    case PurchaseFailureReason.ProductUnavailable:
                    case PurchaseFailureReason.PurchasingUnavailable:
                        //show user it’s unavailable; Ask them to try again later
                        message = "Unavailable";
                        break;
                    case PurchaseFailureReason.PaymentDeclined:
                        message = "PaymentDeclined";
                        break;
                    case PurchaseFailureReason.ExistingPurchasePending:
                        //You will receive Product again on next app launch
                        message = "ExistingPurchasePending";
                        break;
                    case PurchaseFailureReason.DuplicateTransaction:
                    case PurchaseFailureReason.SignatureInvalid:
                    case PurchaseFailureReason.Unknown:
                        //might want to send the details of this to support for the client, but also might show them the message
                        message = "Error";
                        isSupportMsgRequiered = true;
                        break;
                }

                var itemName = item.Name;

                if (isSupportMsgRequiered)
                {
                    // Confirm opens a support request; cancel only closes the window.
                    ModalConfirmWindow.QueueModalConfirmMessage(
                        header : Loc.Get($"InAppPurchaseFailureReason{message}Header"),
                        text : Loc.Get("InAppPurchaseMessageFormat", itemName, Loc.Get($"InAppPurchaseFailureReason{message}Message")),
                        onConfirm: () =>
                        {
                            WriteToSupport(FailureReason);
                        },
                        okButtonText: Loc.Get("idSupport"),
                        onCancel: () =>
                        {
                            // Noop
                        },
                        cancelButtonText: Loc.Get("idClose")
                    );
                }
                else
                {
                    // Offers a single close action. onCancel is null and the cancel text is passed
                    // as a literal string.
                    ModalConfirmWindow.QueueModalConfirmMessage(
                        header : Loc.Get($"InAppPurchaseFailureReason{message}Header"),
                        text : Loc.Get("InAppPurchaseMessageFormat", itemName, Loc.Get($"InAppPurchaseFailureReason{message}Message")),
                        onConfirm: () =>
                        {
                            // Noop
                        },
                        okButtonText: Loc.Get("idClose"),
                        onCancel: null,
                        cancelButtonText: "Cancel"
                    );
                }
            }

            // Sent for every failure, so the item may be null here when no shop item matched the
            // product id.
            InAppTransactionFailed.Dispatch(item);
        }

        /// <summary>
        /// The request uses a fixed topic and body; the reason argument does not appear in it.
        /// </summary>
        private void WriteToSupport(PurchaseFailureReason reason)
        {
            var topic = "In App purchase error";
            var body = "Please, help me with purchase error";
            ContactSupportRequest.Dispatch(new SupportRequest() { Topic = topic, Message = body });
        }
        
        /// <summary>
        /// Uses the same lookup as the purchase processor: the first default-shop InAppItem whose
        /// InAppId equals the product id, or null.
        /// </summary>
        public InAppItem FindBankShopItemByIapProductId(string iapProductId)
        {
            return ShoppingProvider.DefaultShop.GetItems<InAppItem>().FirstOrDefault(shopItem => shopItem.InAppId == iapProductId);
        }
    }
}
