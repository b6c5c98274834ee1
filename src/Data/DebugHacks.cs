namespace GalraLio.MyGym.Data
{
    /// <summary>
    /// Gameplay switches for testing, all off in a normal game; the debug view toggles some of them.
    /// </summary>
    public static class DebugHacks
    {
        public static bool disableTrainers;
        public static bool disablePasserbys;
        public static bool questsBooster;
        public static bool visitorCanUseAnyEquipment;
        public static bool fastEquipmentBreakage;
    }
}
