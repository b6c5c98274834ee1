/*
 * Signal carrying a SpecialOfferBase and a SpecialOfferState, in that order.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Logic.SpecialOffers;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class SpecialOfferStateChanged : Signal<SpecialOfferBase, SpecialOfferState>
    {
        
    }
}
