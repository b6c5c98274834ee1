namespace GalraLio.MyGym.Logic.Common.SkipLogic
{
    /// <summary>
    /// Skipped: the process is finished; TimeReduced: its time was cut by the settings' SkipRatio;
    /// DidntStart: skipping is not allowed here, nothing happened; Failed: the skip was tried and
    /// did not go through (for instance the player could not pay).
    /// </summary>
    public enum SkipResult
    {
        Skipped,
        TimeReduced,
        DidntStart,
        Failed
    }
}
