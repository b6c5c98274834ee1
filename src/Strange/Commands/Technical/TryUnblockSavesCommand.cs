/*
 * Turns saving back on unless the game is in demo mode. It enables auto-save on the local data,
 * announces the SaveEnabled behaviour with the Initial blocking context, and then asks for a save
 * on the current frame.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Serialization;
using UnityEngine;

namespace GalraLio.MyGym.Strange.Commands.Technical
{
	public class TryUnblockSavesCommand : Command
	{
		[Inject]
		public LocallySavedData LocallySavedData { get; set; }

		[Inject]
		public SaveRequested SaveRequested{ get; set; }

		[Inject]
		public ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }
		[Inject]
		public Logic.Core.Game Game { get; set; }

		public override void Execute()
		{
			// In demo mode, both the save behaviour and the auto-save setting are left untouched.
			if (Game.IsInDemoMode) 
			{
				return;
			}
			LocallySavedData.EnableAutoSave();
			ChangeSaveBehaviour.Dispatch(SaveBehaviour.SaveEnabled, SaveBlockingContext.Initial);
			// The save request comes last, so it is sent after saving has been re-enabled.
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}
	}
}
