/*
 * Turns saving back on, but only while the game is in main mode. It enables local auto-save,
 * dispatches the save-enabled behaviour for the initial blocking context, and then requests a save
 * on this frame. Outside main mode the command fails and changes nothing.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Serialization;

namespace GalraLio.MyGym.Strange.Commands.Technical
{
	public class UnblockSavesCommand : strange.extensions.command.impl.Command
	{
		[Inject] public LocallySavedData LocallySavedData { get; set; }
		[Inject] public SaveRequested SaveRequested { get; set; }
		[Inject] public ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }
		[Inject] public Game Game { get; set; }

		public override void Execute()
		{
			if(!Game.IsInMainMode)
			{
				Fail();
				return;
			}

			LocallySavedData.EnableAutoSave();
			ChangeSaveBehaviour.Dispatch(SaveBehaviour.SaveEnabled, SaveBlockingContext.Initial);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}
	}
}
