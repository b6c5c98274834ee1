using System.Threading.Tasks;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;

namespace GalraLio.MyGym.Logic.Common.SkipLogic.Strategies
{
    /// <summary>
    /// The rule that prices and performs the skip of a timed process, given its skip settings and
    /// the seconds it has left.
    /// </summary>
    public interface ISkipStrategy
    {
        SkipMode GetSkipMode(ISkipSettings settings, float timeLeft);

        /// <summary>
        /// The FitBucks the skip costs, zero when it is free; null when it cannot be skipped.
        /// </summary>
        Cost GetSkipCost(ISkipSettings settings, float timeLeft);

        /// <summary>
        /// Takes the payment for the skip; the caller then finishes or shortens the process as the
        /// result says. contextTag names the process in the spending records.
        /// </summary>
        Task<SkipResult> TrySkipAsync(ISkipSettings settings, float timeLeft, string contextTag);
    }
}
