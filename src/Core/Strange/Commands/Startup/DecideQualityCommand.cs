/*
 * Sets Unity's quality level to index 1 at startup, which is the second entry in the project's
 * Quality settings list. Reordering that list changes which level is used.
 */
using GalraLio.MyGym.Core.Analytics;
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
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
    public class DecideQualityCommand : Command {
        public override void Execute() {
            UnityEngine.QualitySettings.SetQualityLevel(1);
        }
    }
}
