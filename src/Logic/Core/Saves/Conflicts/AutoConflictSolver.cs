/*
 * Picks between local and remote saves without asking the player: corruption or emptiness of both
 * is reported, an empty side loses to the other, and a debug flag forces local. Otherwise the
 * newer save wins unless the other has more experience, in which case the conflict is left
 * unsolved.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    /// <summary>
    /// Tries to resolve conflict automatically (without UI calls)
    /// </summary>
    public class AutoConflictSolver : IAutoConflictSolver
    {
        [Inject]
        public DebugSettings DebugSettings { get; set; }
        
        public ConflictSolveResult Solve(SaveData local, SaveData remote)
        {
            if (local.HasErrors && remote.HasErrors)
            {
                return new ConflictSolveResult
                {
                    Status = ConflictSolveStatus.BothCorrupted
                };
            }

            if (local.IsEmpty && remote.IsEmpty)
            {
                return new ConflictSolveResult
                {
                    Status = ConflictSolveStatus.BothEmpty
                };
            }

            // Reached only when at most one side is empty, so the other holds data.
            if (local.IsEmpty)
            {
                return Choose(remote);
            }

            if (remote.IsEmpty)
            {
                return Choose(local);
            }

            if (this.DebugSettings.Data.UseLocalSave)
            {
                Debug.LogWarning($"'Use Local Save' Flag Set - choosing local");
                return Choose(local);
            }
            
            //resolve difference using ExpLevel
            var localMetaInfo = local.Result.Meta();
            var remoteMetaInfo = remote.Result.Meta();

            // Equal save times favour local.
            var dateResult = localMetaInfo.LastSave >= remoteMetaInfo.LastSave ? local : remote;

            // With equal experience, the save time alone decides.
            if (localMetaInfo.Exp == remoteMetaInfo.Exp)
            {
                return Choose(dateResult);
            }

            var expResult = localMetaInfo.Exp < remoteMetaInfo.Exp ? remote : local;

            // Example: local saved later with 900 exp and remote saved earlier with 1200 exp gives
            // NotSolved; if local had 1500 exp it would be chosen.
            return dateResult == expResult
                ? Choose(expResult)
                : new ConflictSolveResult
                {
                    Status = ConflictSolveStatus.NotSolved
                };
        }

        private ConflictSolveResult Choose(SaveData result)
        {
            return new ConflictSolveResult
            {
                Status = ConflictSolveStatus.Solved,
                Result = result
            };
        }
    }
}
