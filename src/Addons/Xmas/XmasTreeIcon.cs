namespace GalraLio.MyGym.Addons.Xmas
{
    /// <summary>
    /// The icon over the Christmas tree for each state of the tree.
    /// </summary>
    public enum XmasTreeIcon
    {
        NoIcon,
        Simple,
        WithTimer,
        GiftsReadyToBeCollected,
        GiftsReadyToBeUnpacked,
        CanGiveGift,
        CanNotGiveGift
    }
}
