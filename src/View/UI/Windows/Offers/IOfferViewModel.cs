/*
 * Declares an offer view model that is set up with an offer through Init, raises OfferViewed and
 * can try to destroy itself.
 */
using System;

namespace GalraLio.MyGym.View.UI.Windows.Offers
{
    public interface IOfferViewModel
    {
        string ViewId { get; }
        event Action OfferViewed;
        bool TryDestroying();
        void Init(IOffer next);
    }
}
