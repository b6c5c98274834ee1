/*
 * Saves the game state: the injected save result is turned into JSON, packed, and written locally
 * under the client id. The shared Transaction is completed from the local write alone. The same
 * packed data is then written through the online worker. When the game is read-only, nothing is
 * written and the transaction still reports success.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using strange.extensions.command.impl;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Packers;
using GalraLio.MyGym.Logic.Core.Saves.Parsers;
using GalraLio.MyGym.Logic.Shop.Facade;


namespace GalraLio.MyGym.Core.Strange.Commands.Technical
{
    public class WriteSaveCommand : Command
    {
        #region Injections

        [Inject]
        public SaveData SaveData { get; set; }

        [Inject]
        public Transaction Transaction { get; set; }

        [Inject]
        public SavePipeline SavePipeline { get; set; }

        [Inject]
        public LocallySavedData LocallySavedData { get; set; }

        /// <summary>
        /// The "Offline" and "Online" binding names choose which injected worker is used for the
        /// local and the remote write.
        /// </summary>
        [Inject("Offline")]
        public ISaveIoWorker LocalWorker { get; set; }

        [Inject("Online")]
        public ISaveIoWorker RemoteWorker { get; set; }

        [Inject]
        public ISavePacker SavePacker { get; set; }

        [Inject]
        public ISaveParser SaveParser { get; set; }

        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }
        #endregion

        #region Execute

        /// <summary>
        /// This is async void, so the caller cannot await it; Transaction is the only way the
        /// outcome is reported.
        /// </summary>
        public override async void Execute()
        {
            // Marking success here lets whoever waits on the transaction proceed as if the save
            // had worked.
            if (Game.IsReadOnly)
            {
                Transaction.CompleteSuccessfuly();
                return;
            }

            var packedData = SavePacker.Pack(SaveParser.ToJson(SaveData.Result));
            var local = await LocalWorker.Write(LocallySavedData.ClientId, packedData);

            // Only the local write's boolean decides success or error, so a slow or failing remote
            // write never changes the reported outcome.
            if (local)
            {
                Transaction.CompleteSuccessfuly();
            }
            else
            {
                Transaction.CompleteWithError();
            }

            // The remote write starts only after the transaction is already complete, and its
            // result is discarded.
            await RemoteWorker.Write(LocallySavedData.ClientId, packedData);
        }
        #endregion

        #region Private methods

        [Conditional("DEBUG")]
        private void WriteUnpackedSaveAsJson(SaveData result)
        {
            File.WriteAllText($"{Application.persistentDataPath}/savefile.unpacked.json",
                SavePipeline.ToJson(result.Result));
        }
        #endregion
    }
}
