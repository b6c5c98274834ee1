/*
 * Puts a new InitialSaveData into SaveHolder, the same result ProcessSavesCommand stores when both
 * local and remote saves are empty.
 */
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class PrepareInitialSaveCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public SaveHolder SaveHolder { get; set; }

        public override void Execute()
        {
            SaveHolder.SetSave(new InitialSaveData());
        }
    }
}
