namespace GalraLio.MyGym.Logic
{
    /// <summary>
    /// Whether the player can use a feature (sport club, juice bar, agency, trainers...) and, when
    /// not, why; Level is the level that unlocks it when that is the reason.
    /// </summary>
    public class CanUseFeatureResult
    {
        public enum ResultType
        {
            CanUse,
            AvailableForUnlock,
            Pending,
            LockedNeededLevel,
            DependencyLocked
        }

        public CanUseFeatureResult(ResultType type, int level = 0)
        {
            Type = type;
            Level = level;
        }

        public ResultType Type { get; }

        public int Level { get; }

        public bool CanUse => Type == ResultType.CanUse;
    }
}
