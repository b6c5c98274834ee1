using System.Threading.Tasks;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;

namespace GalraLio.MyGym.Logic.Common.SkipLogic
{
    /// <summary>
    /// A timed process the player can skip, paying SkipCost (or nothing when the skip is free).
    /// </summary>
    public interface ISkippable : ITimedProcess
    {
        /// <summary>
        /// Names the process in logs and in the spending records.
        /// </summary>
        string SkipContextTag { get; }

        SkipMode SkipMode { get; }

        /// <summary>
        /// Null when the process cannot be skipped for a price.
        /// </summary>
        Cost SkipCost { get; }

        /// <summary>
        /// Skips with the given settings, or with the process's own when customSettings is null.
        /// </summary>
        Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null);
    }
}
