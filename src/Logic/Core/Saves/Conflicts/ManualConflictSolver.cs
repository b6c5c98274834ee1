/*
 * Lets the player pick between device and cloud saves: it shows both saves' level, experience,
 * level progress and save age, then completes the returned task with whichever save the view
 * reports.
 */
using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
    public class ManualConflictSolver : IManualConflictSolver
    {
        [Inject]
        public IConflictView ConflictView { get; set; }

        public async Task<SaveData> Solve(SaveData local, SaveData remote)
        {
            return await ResolveConflictAsync(local, remote);
        }

        private Task<SaveData> ResolveConflictAsync(SaveData local, SaveData remote)
        {
            var localMetaInfo = local.Result.Meta();
            var remoteMetaInfo = remote.Result.Meta();

            // The task finishes only when the view invokes a callback; invoking a second one makes
            // SetResult throw.
            var tcs = new TaskCompletionSource<SaveData>();

            var levels = new ExperienceLevels(DataTables.instance.experienceLevels);

            // Age is UtcNow minus LastSave, so a save at 10:00 shown at 12:30 reads as 2 h 30 min;
            // the first callback passed picks the cloud save, the second the device save.
            ConflictView.Show(
                new ConflictViewData
                {
                    DeviceLevel = localMetaInfo.Level,
                    DeviceExp = localMetaInfo.Exp.ToString(),
                    DeviceExpRatio = levels.GetExpRatio(localMetaInfo.Exp, localMetaInfo.Level),
                    DeviceDateAgo = DateTime.UtcNow - localMetaInfo.LastSave,

                    CloudLevel = remoteMetaInfo.Level,
                    CloudExp = remoteMetaInfo.Exp.ToString(),
                    CloudExpRatio = levels.GetExpRatio(remoteMetaInfo.Exp, remoteMetaInfo.Level),
                    CloudDateAgo = DateTime.UtcNow - remoteMetaInfo.LastSave
                },
                () => { tcs.SetResult(remote); },
                () => { tcs.SetResult(local); }
                );
            return tcs.Task;
        }
    }
}
