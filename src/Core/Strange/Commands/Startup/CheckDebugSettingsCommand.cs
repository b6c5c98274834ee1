/*
 * Debug startup step that opens another player's save in read-only mode when the debug settings
 * name a client id or a profile id. It switches the game to read-only and rebinds the conflict
 * solver to RemoteOnlyConflictSolver. It then sets the local client id, asking the server to
 * convert a profile id into a client id when only that is given.
 */
using System;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Strange.Commands.Dbg;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Conflicts;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Core;
using Newtonsoft.Json;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Network.Requests.Admin;
using System.Runtime.CompilerServices;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    public class CheckDebugSettingsCommand : DebugCommand {
        [Inject] public DebugSettings DebugSettings { get; set; }
        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public LocallySavedData LocallySavedData { get; set; }
        [Inject] public IServerApi ServerApi { get; set; }
        [Inject] public Logic.Core.Game Game { get; set; }
        private string adminKey;

        protected override async void DebugAction() {
            var data = DebugSettings.Data;
            // With neither id set, this step does nothing and the game stays writable.
            if (string.IsNullOrEmpty(data.ClientId) && string.IsNullOrEmpty(data.ProfileId)) {
                return;
            }
            Debug.LogWarning($"Readonly mode activated, cid: {data.ClientId}, pid: {data.ProfileId}");
            Game.SwitchToReadOnly();
            // Unbinding first lets the new binding replace the existing one.
            Binder.Unbind<IAutoConflictSolver>();
            Binder.Bind<IAutoConflictSolver>().To<RemoteOnlyConflictSolver>();
            // A client id is used directly and takes precedence over a profile id, so no server
            // call is made.
            if (!string.IsNullOrEmpty(data.ClientId)){
                LocallySavedData.InitWithClientId(data.ClientId);
                return;
            }
            // Retain keeps the command alive across the await; Fail or Release ends it, and each
            // path after this calls one of them.
            Retain();
            InitAdminKey();
            var result = await ServerApi.GetCidAsync(data.ProfileId, adminKey);
            if (!result.IsOk) {
                Debug.LogError($"Error while converting Pid to Cid");
                Fail();
                return;
            }
            Debug.LogWarning($"Setting cid to {result.Result.cid}");
            LocallySavedData.InitWithClientId(result.Result.cid);
            Release();
        }

        /// <summary>
        /// Calls to this method are removed when DEBUG is not defined, so adminKey stays null for
        /// the server request.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        void InitAdminKey() {
            adminKey = "ADMIN_KEY_PLACEHOLDER";
        }
    }
}
