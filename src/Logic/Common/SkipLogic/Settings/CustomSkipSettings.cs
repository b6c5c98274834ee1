namespace GalraLio.MyGym.Logic.Common.SkipLogic.Settings
{
    /// <summary>
    /// Skip settings set in code, for one process that must skip differently from its kind; the
    /// advertisement values say whether a rewarded video may pay for the skip and up to how many
    /// seconds left.
    /// </summary>
    public class CustomSkipSettings : ISkipSettings
    {
        public float SkipCostPerMinute { get; set; }

        public float FreeSkipThreshold { get; set; }

        public float SkipRatio { get; set; }

        public float AdvertisementSkipThreshold { get; set; }

        public bool AllowSkipForAdvertisement { get; set; }
    }
}
