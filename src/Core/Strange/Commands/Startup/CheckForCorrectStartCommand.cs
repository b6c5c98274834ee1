using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.AssetLoading;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Commands;
using GalraLio.MyGym.Core.Strange.Commands.Dbg;
using GalraLio.MyGym.Core.Strange.Commands.Localization;
using GalraLio.MyGym.Core.Strange.Commands.Travels;
using GalraLio.MyGym.Core.Strange.DomainSpecificSignals;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Strange.Signals.TimeMachine;
using GalraLio.MyGym.Core.TimeMachine;
using GalraLio.MyGym.Data.DB;
using GalraLio.MyGym.Logic.Achievements.Core;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Config;
using GalraLio.MyGym.Logic.Core.QualitySettings;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Sync;
using GalraLio.MyGym.Logic.Core.Times;
using GalraLio.MyGym.Logic.Player.Profiles;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Time;
using GalraLio.MyGym.View.Ads;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using GalraLio.MyGym.View;
using GalraLio.MyGym.Data.InAppPurchasing;
using GalraLio.MyGym.Core.Storage;
using GalraLio.MyGym.Logic.Core.Localization;
using UnityEngine.Assertions;
using GalraLio.MyGym.Core.Strange.Commands.Purchasing;
using GalraLio.MyGym.Core.Common.UnityTimer;
using GalraLio.MyGym.Logic.Player.Passport;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Common.IO.FileIO;
using GalraLio.MyGym.Logic.Common.System;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    /// <summary>
    /// Applies startup debug and rendering settings before the rest of the startup sequence.
    /// </summary>
    public class CheckForCorrectStartCommand : Command {
        [Inject] public QuitFromApp QuitFromApp { get; set; }
        [Inject] public AppSettings AppSettings { get; set; }

        public override void Execute() {
            // Whether failed assertions throw is taken from CoreDebugHacks.
            Assert.raiseExceptions = CoreDebugHacks.assertRaisesException;
            // The upload time slice comes from the app settings for the startup phase.
            UnityEngine.QualitySettings.asyncUploadTimeSlice = AppSettings.Data.AsyncUploadTimeSliceStartup;
        }
    }
}
