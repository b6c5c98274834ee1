using System.Collections.Generic;

namespace GalraLio.MyGym.Addons.Xmas.Logic
{
    /// <summary>
    /// The player's Christmas gifts: those the tree has for him now (the day's gift and friends'
    /// gifts), those collected under the tree, and unpacking them for their rewards.
    /// </summary>
    public interface IXmasLogic
    {
        List<Gift> GetAvailableGifts();

        List<Gift> GetAllCollectedGifts();

        void OnGiftPlaced(GiftPlacingOptions options);

        void OnFriendGiftReceived(Gift gift);

        bool PlayerHasSomeGiftsToUnpack { get; }

        int GiftsToUnpackRemaining { get; }

        void GiveGiftReward();
    }
}
