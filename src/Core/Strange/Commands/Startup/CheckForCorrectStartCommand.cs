/*
 * Early startup checks. They make Unity assertions either throw or only log, according to a debug
 * flag. They also apply the startup async upload time slice from the app settings.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Commands;
using GalraLio.MyGym.Core.Strange.Commands.Dbg;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalraLio.MyGym.View;
using UnityEngine.Assertions;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    public class CheckForCorrectStartCommand : Command {
        [Inject] public QuitFromApp QuitFromApp { get; set; }
        [Inject] public AppSettings AppSettings { get; set; }

        public override void Execute() {
            Assert.raiseExceptions = CoreDebugHacks.assertRaisesException;
            // asyncUploadTimeSlice is the number of milliseconds per frame that Unity spends
            // uploading textures and meshes asynchronously.
            UnityEngine.QualitySettings.asyncUploadTimeSlice = AppSettings.Data.AsyncUploadTimeSliceStartup;
        }
    }
}
