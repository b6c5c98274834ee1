/*
 * Startup step that dispatches a request to activate the GameObjects tagged "SecondaryInit". The
 * lookup and activation are done by the handler of the SetGameObjectActiveStateByTag signal.
 */
using GalraLio.MyGym.Core.Analytics;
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
using Fabric.Crashlytics;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using UnityEngine.EventSystems;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    public class ActivateSecondaryInitGameObjectsCommand : Command {
        [Inject] public SetGameObjectActiveStateByTag SetGameObjectActiveStateByTag { get; set; }

        public override void Execute() {
            // ActivationState true switches the tagged objects on; the tag string has to match the
            // tag set on those objects.
            SetGameObjectActiveStateByTag.Dispatch(new SetGameObjectActiveStateByTagRequest() { ActivationState = true, Tag = "SecondaryInit" });
        }
    }
}
