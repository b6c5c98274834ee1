namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    /// <summary>
    /// Ids of old decor paints that the version 20 to 21 save conversion looks for: owning the
    /// varnished toilet paint gives the VIP block floor.
    /// </summary>
    public enum DecorElementType
    {
        VarnishToilet = 5,
        Block_VIP = 6
    }
}
