/*
 * Turns the HUD's global view on or off according to the injected flag by passing it to the HUD's
 * mode selection strategy. If the GUI root, its HUD or the strategy is missing, the command
 * returns without changing anything.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD;

namespace GalraLio.MyGym.Core.Strange.Commands
{
    public class SetHudGlobalViewModeCommand : Command
    {
        [Inject] public bool SwitchToGlobalView { get; set; }

        public override void Execute()
        {
            if (GUIRoot.instance is null)
                return;
            
            HUD hud = GUIRoot.instance.hud;
            if (hud is null)
                return;
            
            HUD.HudModeSelectStrategy modeSelectStrategy = hud.ModeSelectStrategy;
            if (modeSelectStrategy == null)
                return;
            
            modeSelectStrategy.SetGlobalView(SwitchToGlobalView);
        }
    }
}
