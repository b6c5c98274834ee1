using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    /// <summary>
    /// Picks between the local and the remote save without asking the player.
    /// </summary>
    public interface IAutoConflictSolver
    {
        ConflictSolveResult Solve(SaveData local, SaveData remote);
    }
}
