using System;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    /// <summary>
    /// A purchase in steps: the item is previewed (placed, or checked with the store), then the
    /// purchase is confirmed (paid) or cancelled.
    /// </summary>
    public interface IShopPurchaseProtocol<T> where T : ShopItem
    {
        /// <summary>
        /// The item between InitPreview and its confirmation or cancellation; null otherwise.
        /// </summary>
        T ItemToBuy { get; }

        /// <summary>
        /// Starts the preview; onPreviewFinished tells whether the player accepted it. False when
        /// no preview could start.
        /// </summary>
        bool InitPreview(T item, Action<bool> onPreviewFinished = null);

        /// <summary>
        /// Pays for the item; false when the price cannot be paid.
        /// </summary>
        bool ConfirmPurchase();

        void CancelPurchase();

        /// <summary>
        /// Gives back an item owned before (a store purchase restored).
        /// </summary>
        void RestoreOwnedItem(T item);
    }
}
