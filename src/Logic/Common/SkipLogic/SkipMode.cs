namespace GalraLio.MyGym.Logic.Common.SkipLogic
{
    /// <summary>
    /// None: there is nothing to skip now; Disabled: the process runs but cannot be skipped;
    /// CostOrFree: it can be skipped for SkipCost, which is zero when the skip is free.
    /// </summary>
    public enum SkipMode
    {
        None,
        Disabled,
        CostOrFree
    }
}
