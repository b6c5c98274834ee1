namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    /// <summary>
    /// Why the Christmas gifts warning window is shown.
    /// </summary>
    public enum WarningReason
    {
        NotYetTimeToUnpack,
        AlreadyGivenToThisFriend,
        EverythingIsUnpacked
    }
}
