using System;

namespace GalraLio.MyGym.Data.PlayerProfile
{
    /// <summary>
    /// The experience table: entry i is the total experience at which level i + 1 starts, so the
    /// first entry (0) is level 1 and the table's length is the last level.
    /// </summary>
    public class ExperienceLevels
    {
        private readonly int[] thresholds;

        public ExperienceLevels(int[] thresholds)
        {
            this.thresholds = thresholds ?? new int[0];
        }

        public int MaxLevel => thresholds.Length;

        /// <summary>
        /// The level reached with that total experience: the number of thresholds it has passed,
        /// at least 1.
        /// </summary>
        public int GetLevelByTable(int experience)
        {
            int level = 0;
            while (level < thresholds.Length && thresholds[level] <= experience)
            {
                level++;
            }

            return Math.Max(1, level);
        }

        /// <summary>
        /// The total experience at which the level started.
        /// </summary>
        public int GetPrevExpThreshold(int level)
        {
            if (thresholds.Length == 0)
            {
                return 0;
            }

            return thresholds[Math.Max(0, Math.Min(level, thresholds.Length) - 1)];
        }

        /// <summary>
        /// The total experience at which the level after the one reached with that experience
        /// starts; at the last level, the last threshold.
        /// </summary>
        public int GetCurrentExpThreshold(int experience)
        {
            if (thresholds.Length == 0)
            {
                return 0;
            }

            return thresholds[Math.Min(GetLevelByTable(experience), thresholds.Length - 1)];
        }

        /// <summary>
        /// How far into the level the experience is, from 0 to 1; 1 at the last level.
        /// </summary>
        public float GetExpRatio(int experience, int level)
        {
            if (level >= MaxLevel)
            {
                return 1f;
            }

            int start = GetPrevExpThreshold(level);
            int end = thresholds[Math.Max(0, level)];
            if (end <= start)
            {
                return 1f;
            }

            return Math.Max(0f, Math.Min(1f, (float)(experience - start) / (end - start)));
        }
    }
}
