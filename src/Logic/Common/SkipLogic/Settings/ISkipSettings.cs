namespace GalraLio.MyGym.Logic.Common.SkipLogic.Settings
{
    /// <summary>
    /// How a timed process may be skipped: the FitBucks it costs per minute of time left, the time
    /// left (seconds) under which the skip is free, and the part of the time left that a partial
    /// skip takes away.
    /// </summary>
    public interface ISkipSettings
    {
        float SkipCostPerMinute { get; }

        float FreeSkipThreshold { get; }

        float SkipRatio { get; }
    }
}
