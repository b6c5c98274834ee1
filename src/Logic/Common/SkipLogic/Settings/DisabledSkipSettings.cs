namespace GalraLio.MyGym.Logic.Common.SkipLogic.Settings
{
    /// <summary>
    /// Settings of a process that cannot be skipped; the skip strategy refuses every skip with them.
    /// </summary>
    public sealed class DisabledSkipSettings : ISkipSettings
    {
        public static readonly DisabledSkipSettings Instance = new DisabledSkipSettings();

        private DisabledSkipSettings()
        {
        }

        public float SkipCostPerMinute => 0f;

        public float FreeSkipThreshold => 0f;

        public float SkipRatio => 0f;
    }
}
