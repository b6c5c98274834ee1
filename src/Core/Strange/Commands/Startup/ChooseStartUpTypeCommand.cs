/*
 * Decides whether this launch runs the new-user or the existing-user startup sequence, and makes
 * sure a client id exists. Read-only mode always takes the existing-user path and leaves local
 * data untouched. Otherwise IsFirstStartup must run before CheckLocalData, because CheckLocalData
 * generates a client id when none is found, which would hide a first launch. Each path records its
 * choice in Crashlytics and analytics before dispatching its sequence signal.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Commands;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using strange.extensions.command.impl;
using Fabric.Crashlytics;
using strange.extensions.context.api;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    public class ChooseStartUpTypeCommand : Command {
        [Inject] public LocallySavedData Data { get; set; }
        [Inject] public Logic.Core.Game Game { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }
        [Inject("Offline")] public ISaveIoWorker SaveWorker { get; set; }
        [Inject] public LocalNetworkData LocalNetworkData { get; set; }
        [Inject] public InitialStartUpSequence InitialStartUpSequence { get; set; }
        [Inject] public UsualStartupSequence UsualStartupSequence { get; set; }

        /// <summary>
        /// 18 is a multiple of 3, so the Base64 form of the id is exactly 24 characters with no '='
        /// padding.
        /// </summary>
        private static readonly int clientIdBytesLength = 18;     // 144 bits

        public override void Execute() {
            if (Game.IsReadOnly) {
                UsualStartup();
            } else {
                if (IsFirstStartup()) {
                    CheckLocalData();
                    InitialStartup();
                } else {
                    CheckLocalData();
                    UsualStartup();
                }
            }
        }

        void CheckLocalData() {
            // Restore order is the main local store, then conversion from network data, then a
            // copy kept by CacheLocalDataSaver. A fresh client id is generated only when all three
            // fail.
            if (Data.TryRestore() || LocalNetworkData.TryConvertFromNetworkData()) {
                return;
            } else {
                var data = new LocallySavedData {
                    LocalDataSaver = new CacheLocalDataSaver(),
                    Game = Data.Game
                };
                // A restored cache copy supplies both the profile id and the client id to the main
                // data.
                if (data.TryRestore()) {
                    Data.SetProfileId(data.ProfileId);
                    Data.InitWithClientId(data.ClientId);    
                } else {
                    Data.InitWithClientId(GenerateClientId());
                }  
            }
        }

        bool IsFirstStartup() {
            // Blocks on the offline save read; any existing save means this is not a first start.
            var task = SaveWorker.Read();
            task.Wait();
            if (task.Result != null) {
                return false;
            }
            // The client id kept on the device is restored here, as CheckLocalData runs after this.
            if (Data.ClientId != null || Data.TryRestore()){
                return false;
            }
            return true;
        }

        void UsualStartup() {
            Crashlytics.SetKeyValue("NewUser", "no");
            Analytics.GameEvent("Startup: Existing User");
            UsualStartupSequence.Dispatch();
        }

        void InitialStartup() {
            Crashlytics.SetKeyValue("NewUser", "yes");
            Analytics.GameEvent("Startup: New User");
            InitialStartUpSequence.Dispatch();
        }

        string GenerateClientId() {
            var bytes = new byte[clientIdBytesLength];
            var generator = new RNGCryptoServiceProvider();
            generator.GetBytes(bytes);
            string base64 = Convert.ToBase64String(bytes);
            // '+' and '/' are replaced with '-' and '_', giving the URL-safe Base64 alphabet.
            return base64.Replace('+', '-').Replace('/', '_');
        }
    }
}
