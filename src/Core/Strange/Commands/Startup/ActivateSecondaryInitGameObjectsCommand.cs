using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Common.CoroutineProvider;
using GalraLio.MyGym.Core.Common.IO.FileIO;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Commands;
using GalraLio.MyGym.Core.Strange.Commands.Tutorial;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Strange.Signals.TimeMachine;
using GalraLio.MyGym.Core.Strange.DomainSpecificSignals;
using GalraLio.MyGym.Core.TimeMachine;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Achievements.Core;
using GalraLio.MyGym.Logic.Core.Config;
using GalraLio.MyGym.Logic.Core.Multitouch;
using GalraLio.MyGym.Logic.Core.Purchasing;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Sync;
using GalraLio.MyGym.Logic.Core.Times;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Daily;
using GalraLio.MyGym.Logic.Duels;
using GalraLio.MyGym.Logic.Estates;
using GalraLio.MyGym.Logic.Hints;
using GalraLio.MyGym.Logic.Homeland;
using GalraLio.MyGym.Logic.Opponents;
using GalraLio.MyGym.Logic.Player.Passport;
using GalraLio.MyGym.Logic.Player.Profiles;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Time;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.Core;
using GalraLio.MyGym.Logic.Workouts;
using GalraLio.MyGym.Plugins.Data;
using GalraLio.MyGym.Presentation.Estates;
using GalraLio.MyGym.View.Base;
using GalraLio.MyGym.View.Purchase;
using GalraLio.MyGym.View.Purchase.View;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using Fabric.Crashlytics;
using GalraLio.MyGym.Logic.Core.Disassembling;
using GalraLio.Research.PerfectRandom;
using GalraLio.MyGym.Logic.Core.Sound;
using GalraLio.MyGym.Logic.Core.Sound.SoundLocations;
using GalraLio.MyGym.Logic.Core.Sound.SoundCues;
using GalraLio.MyGym.Logic.Core.Sound.SoundEffects;
using GalraLio.MyGym.Logic.Seasons;
using GalraLio.MyGym.Logic.Core.Limit;
using GalraLio.MyGym.Presentation.Providers.Internals;
using GalraLio.MyGym.View.UI.Windows.Profiles;
using GalraLio.MyGym.Core.Strange.Commands.Travels;
using GalraLio.MyGym.Logic.Core.Emotions;
using GalraLio.MyGym.View.Interactive;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using GalraLio.MyGym.View.OpponentGym.Area;
using GalraLio.MyGym.Logic.Common.StaticTouch;
using GalraLio.MyGym.Logic.Workouts.Animator;
using GalraLio.MyGym.Logic.Common.StaticTouch.ColliderTouchReceivers;
using UnityEngine.EventSystems;
using GalraLio.MyGym.Logic.Common.StaticTouch.ClickableHandlers;
using GalraLio.MyGym.Core.Storage;
using GalraLio.MyGym.Logic.Storables.Modifying;
using GalraLio.MyGym.Logic.Storables.Touch;
using GalraLio.MyGym.Logic.Mediator;
using GalraLio.MyGym.Logic.Storables.Modifying.RestrictionLogic;
using GalraLio.MyGym.Logic.World;
using GalraLio.MyGym.View.CollectableResource;
using GalraLio.MyGym.View.Opponent;
using GalraLio.MyGym.View.UI.DragSystem.Drags;
using GalraLio.MyGym.Logic.DailyBonus;
using GalraLio.MyGym.Logic.Achievements.Database.Guides;
using GalraLio.MyGym.Logic.Opponents.Skills;
using GalraLio.Utils.Interval;
using GalraLio.MyGym.Presentation.Common;
using GalraLio.MyGym.Logic.Opponents.PickUp;
using GalraLio.MyGym.Logic.Core.Localization;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;
using GalraLio.MyGym.Core.Strange.Commands.Purchasing;
using GalraLio.MyGym.Logic.DebugSettings.Commands;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    /// <summary>
    /// Activates every object tagged SecondaryInit. These objects stay inactive until this command
    /// runs in the startup sequence.
    /// </summary>
    public class ActivateSecondaryInitGameObjectsCommand : Command {
        [Inject] public SetGameObjectActiveStateByTag SetGameObjectActiveStateByTag { get; set; }

        public override void Execute() {
            // The tag string must match the tag set on those objects exactly. If it does not,
            // nothing is activated and no error is raised.
            SetGameObjectActiveStateByTag.Dispatch(new SetGameObjectActiveStateByTagRequest() { ActivationState = true, Tag = "SecondaryInit" });
        }
    }
}
