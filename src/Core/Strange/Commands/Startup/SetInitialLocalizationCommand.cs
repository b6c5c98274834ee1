/*
 * Initializes the global Loc instance with the localization provider bound under the name Initial,
 * then asks the splash to show its tip, so Loc is set up first.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class SetInitialLocalizationCommand : strange.extensions.command.impl.Command
    {
        [Inject("Initial")]
        public ILocalizationDataProvider LocalizationDataProvider { get; set; }

        [Inject]
        public ISplash Splash { get; set; }

        public override void Execute()
        {
            Loc.instance.Init(LocalizationDataProvider);
            Splash.ShowTip(true);
        }
    }
}
