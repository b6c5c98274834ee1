/*
 * A strange View whose injected properties supply a window-with-options request, a rewarder, and
 * signals to reload the gym, reload the whole game and force the tutorial to start.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym;
using GalraLio.MyGym.Core.Strange.Signals.Tutorial;

namespace GalraLio.Utils
{
    public class HotKeyListener : strange.extensions.mediation.impl.View
    {
        [Inject]
        public WindowWithOptionsRequest Request { get; set; }

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public ReloadGym ReloadGym { get; set; }

        [Inject]
        public ReloadGameCompletely ReloadGameCompletly { get; set; }

        [Inject]
        public ForceTutorialStart ForceTutorialStart { get; set; }
    }
}
