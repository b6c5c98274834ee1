using System.Threading.Tasks;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace Strange.Commands.Technical {
	/// <summary>
	/// Opens and closes LevelUp window with particles
	/// It allows particle system to pre-warm, so when an actual LevelUp window is opened for first time, there's no lag
	/// Ideally should be executed at the very end of loading game session
	/// </summary>
	public class PrewarmParticlesCommand: Command {
		[Inject]
		public WindowRequestSignal WindowRequestSignal { get; set; }
		
		[Inject]
		public WindowHideRequest WindowHideRequest { get; set; }
		
		/// <summary>
		/// The window stays open for about 200 ms so its particle systems render at least once;
		/// shorter delays may not prewarm them.
		/// </summary>
		public override async void Execute() {
			Retain();
			
			WindowRequestSignal.Dispatch(new LevelUp());
			await Task.Delay(200);
			WindowHideRequest.Dispatch();
			
			Release();
		}
	}
}
