/*
 * Switches the global Loc instance to the localization provider bound under the name DataTables,
 * compared with the Initial provider used by SetInitialLocalizationCommand.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Localization;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class SetDataTablesLocalizationCommand : strange.extensions.command.impl.Command
    {
        [Inject("DataTables")]
        public ILocalizationDataProvider LocalizationDataProvider { get; set; }

        public override void Execute()
        {
            Loc.instance.Init(LocalizationDataProvider);
        }
    }
}
