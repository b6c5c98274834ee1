/*
 * Delays the command chain by exactly one frame: it retains itself, runs a coroutine through the
 * global provider that yields null once, then releases.
 */
using System.Collections;
using strange.extensions.command.impl;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
	public class WaitFrameCommand: Command {
		[Inject("Global")]
		public ICoroutineProvider Coroutiner { get; set; }
		
		public override void Execute() {
			Retain();
			Coroutiner.StartCoroutine(Coroutine());
		}

		IEnumerator Coroutine() {
			yield return null;
			Release();
		}
	}
}
