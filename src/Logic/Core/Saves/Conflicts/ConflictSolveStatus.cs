namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    public enum ConflictSolveStatus
    {
        /// <summary>One save was chosen; it is in ConflictSolveResult.Result.</summary>
        Solved,
        /// <summary>The saves disagree; the player has to choose.</summary>
        NotSolved,
        BothEmpty,
        BothCorrupted
    }
}
