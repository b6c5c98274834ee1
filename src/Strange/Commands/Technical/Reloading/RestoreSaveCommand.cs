/*
 * Announces the Loading step and has the save holder restore its snapshot, the one filled earlier
 * by MakeSnapshot. The injected worker and pipeline are not called here; the command does not
 * retain, so the chain continues right away.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading {
	public class RestoreSaveCommand: Command {
		[Inject]
		public SaveHolder SaveHolder { get; set; }
		
		[Inject("Offline")]
		public ISaveIoWorker LocalWorker { get; set; }
		
		[Inject]
		public SavePipeline SavePipeline { get; set; }
		
		[Inject]
		public PerformingLoadingStep PerformingLoadingStep { get; set; }
		
		public override void Execute() {
			PerformingLoadingStep.Dispatch(LoadingStep.Loading);
			SaveHolder.RestoreSnapshot();
		}
	}
}
