/*
 * Reads the local save through the Offline worker and stores it as the save holder's snapshot.
 * That snapshot is what lets the player's own gym be rebuilt. The chain fails at once if the game
 * has not started. It also fails, with a warning, when the local save has errors or is empty.
 */
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using UnityEngine;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading {
	public class ReloadMyGymCommand : Command {
		[Inject]
		public SaveHolder SaveHolder { get; set; }
		
		[Inject]
		public SavePipeline SavePipeline { get; set; }
		
		[Inject("Offline")]
		public ISaveIoWorker LocalWorker { get; set; }
		
		[Inject]
		public Game Game { get; set; }

		public override async void Execute() {
			// This check comes before Retain, so the early Fail needs no matching Release.
			if (Game.HasStarted == false) {
				Fail();
				return;
			}
			
			Retain();
			
			var result = await SavePipeline.GetSaveModelAsync(LocalWorker);
			
			if (result.HasErrors || result.IsEmpty) {
				Fail();
				
				Release();
				
				Debug.LogWarning("Could not load local save for reloading, ignoring");
				
				return;
			}
			
			// The local save replaces whatever snapshot the holder had before.
			SaveHolder.MakeSnapshot(new LocalSaveData(result));
			
			Release();
		}
	}
}
