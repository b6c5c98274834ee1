using System.Threading.Tasks;
using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    /// <summary>
    /// Lets the player choose between the local and the remote save; completes with the chosen one.
    /// </summary>
    public interface IManualConflictSolver
    {
        Task<SaveData> Solve(SaveData local, SaveData remote);
    }
}
