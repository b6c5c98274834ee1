using System.Collections.Generic;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Offers;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
    /// <summary>
    /// Kinds of special offers (the "type" of an offers config).
    /// </summary>
    public enum OfferType
    {
        Generic,
        Season,
        Promo,
        UnityPromo
    }

    /// <summary>
    /// Where an offer is in its life: waiting for its conditions, shown, paused, bought, or past
    /// its time.
    /// </summary>
    public enum SpecialOfferState
    {
        Waiting,
        Activated,
        Suspended,
        Purchased,
        Outdated
    }

    /// <summary>
    /// The definition of a special offer as the configs give it.
    /// </summary>
    public interface ISpecialOfferInfo
    {
    }

    /// <summary>
    /// The special offers the player can get and their shop items.
    /// </summary>
    public interface IOffersProvider
    {
        bool AnyAvailable { get; }

        /// <summary>
        /// The kinds of offers that became available since the last call; the list is emptied.
        /// </summary>
        List<OfferType> FetchPendingOffers();

        List<IOffer> GetAvailableOffersByType(params OfferType[] types);

        List<OfferShopItem> ShopItems { get; }
    }
}
