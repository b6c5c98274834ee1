/*
 * Resolves every conflict by taking the remote save, ignoring the local one and any error or empty
 * state.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    public class RemoteOnlyConflictSolver : IAutoConflictSolver
    {
        public ConflictSolveResult Solve(SaveData local, SaveData remote)
        {
            return new ConflictSolveResult
            {
                Result = remote,
                Status = ConflictSolveStatus.Solved
            };  
        }
    }
}
