namespace GalraLio.MyGym.Data.Estate.Upgrades
{
    /// <summary>
    /// Whether a placed equipment can be upgraded now: not at all (no upgrade table for its type),
    /// not yet (the feature or the next level is above the player's level), it is at its last level,
    /// or the next level is available.
    /// </summary>
    public enum UpgradeAvailabilityState
    {
        NA,
        FeatureAvailable,
        EquipmentLocked,
        EquipmentFull,
        EquipmentAvailable
    }
}
