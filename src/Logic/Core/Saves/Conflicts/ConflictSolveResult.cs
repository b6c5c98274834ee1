/*
 * Outcome of a save conflict check, carrying the chosen save when solved.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    public class ConflictSolveResult
    {
        public ConflictSolveStatus Status { get; set; }
        public SaveData Result { get; set; }
    }
}
