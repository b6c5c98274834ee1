/*
 * Chooses the save the game starts from. It reads the local and remote save models for the client
 * id, and stops with an update prompt if a save came from a newer build. Otherwise the automatic
 * conflict solver decides, falling back to the manual solver when it cannot. The chosen save goes
 * into SaveHolder for later commands, and loading-step signals mark the download start, its end
 * and the error case.
 */
using System;
using System.Diagnostics;
using System.IO;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Conflicts;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class ProcessSavesCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public LocallySavedData LocalData { get; set; }

        [Inject]
        public SavePipeline SavePipeline { get; set; }

        [Inject]
        public IStoreOpener StoreOpener { get; set; }

        [Inject("Offline")]
        public ISaveIoWorker LocalWorker { get; set; }

        [Inject("Online")]
        public ISaveIoWorker RemoteWorker { get; set; }

        [Inject]
        public IAutoConflictSolver AutoConflictSolver { get; set; }

        [Inject]
        public IManualConflictSolver ManualConflictSolver { get; set; }

        [Inject]
        public IModalConfirmWindow ModalConfirmWindow { get; set; }

        [Inject]
        public PerformingLoadingStep PerformingLoadingStep { get; set; }

        [Inject]
        public SaveHolder SaveHolder { get; set; }

        [Inject]
        public QuitFromApp QuitFromApp { get; set; }

        [Inject]
        public ContactSupportRequest ContactSupportRequest { get; set; }

        [Inject]
        public DebugSettings DebugSettings { get; set; }


        public async override void Execute()
        {
            PerformingLoadingStep.Dispatch(LoadingStep.Downloading);
            var clientId = LocalData.ClientId;

            // Local is read before remote; both go through the same pipeline, using workers bound
            // under the names Offline and Online.
            var local = new LocalSaveData(await SavePipeline.GetSaveModelAsync(LocalWorker, clientId: clientId));
            var remote = new RemoteSaveData(await SavePipeline.GetSaveModelAsync(RemoteWorker, clientId: clientId));
            PerformingLoadingStep.Dispatch(LoadingStep.Downloaded);

            // When the client is outdated, no save is set at all; the dialog's button opens the
            // store and quits.
            if (ClientIsOutdated(local, remote)) return;

            var result = AutoConflictSolver.Solve(local, remote);

            switch (result.Status)
            {
                case ConflictSolveStatus.BothEmpty:
                    SaveHolder.SetSave(new InitialSaveData());
                    break;
                // With both saves corrupted, an error dialog with a support button is queued and
                // the solver's Result is still stored; Retain keeps the command alive after
                // Execute returns.
                case ConflictSolveStatus.BothCorrupted:
                    PerformingLoadingStep.Dispatch(LoadingStep.Error);
                    ModalConfirmWindow.QueueModalConfirmMessage(
                        Loc.Get("SaveGameLoadingFailedHeader"),
                        Loc.Get("StartupErrorSaveParsinfError"),
                        ContactSupport,
                        Loc.Get("idSupport"));
                    Retain();
                    SaveHolder.SetSave(result.Result);
                    break;

                // Hands both saves to the manual solver and stores whatever it returns.
                case ConflictSolveStatus.NotSolved:
                    var saveData = await ManualConflictSolver.Solve(local, remote);
                    SaveHolder.SetSave(saveData);
                    break;
                // Any other status stores the automatic solver's Result directly.
                default:
                    SaveHolder.SetSave(result.Result);
                    break;
            }
        }

        /// <summary>
        /// Returns true and queues the update dialog when a save came from a newer build. For
        /// example, a newer remote with a current local returns false when DebugSettings
        /// UseLocalSave is on, but a newer local always returns true.
        /// </summary>
        private bool ClientIsOutdated(LocalSaveData localSave, RemoteSaveData remoteSave)
        {
            if (!localSave.SaveCameFromNewerBuild && !remoteSave.SaveCameFromNewerBuild)
                return false;

            if (DebugSettings.Data.UseLocalSave && !localSave.SaveCameFromNewerBuild)
                return false;

            ModalConfirmWindow.QueueModalConfirmMessage(
                Loc.Get("SaveGameLoadingFailedHeader"),
                Loc.Get("StartupErrorOldClient"),
                () =>
                    {
                        StoreOpener.OpenStore();
                        QuitFromApp.Dispatch(false);
                    },
                Loc.Get("UpdateGameButton"),
                null,
                iconType: GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);

            return true;
        }

        /// <summary>
        /// Conditional("DEBUG") drops calls to this method from builds without the DEBUG symbol; it
        /// writes the loaded result as JSON to savefile.loaded.json in the persistent data path.
        /// </summary>
        [Conditional("DEBUG")]
        private void WriteLoadedSaveAsJson(SaveData result)
        {
            File.WriteAllText(string.Format("{0}/savefile.loaded.json", Application.persistentDataPath), SavePipeline.ToJson(result.Result));
        }

        /// <summary>
        /// Callback for the support button of the corrupted-saves dialog.
        /// </summary>
        private void ContactSupport()
        {
            ContactSupportRequest.Dispatch(SupportRequest.SaveLoadingFailed);
        }
    }
}
