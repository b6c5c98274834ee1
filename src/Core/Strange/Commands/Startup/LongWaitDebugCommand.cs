using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
	/// <summary>
	/// Wait 15 sec to make sure all components dispatch their signals and other stuff
	/// </summary>
	public class LongWaitDebugCommand: Command {
		[Inject("Global")]
		public ICoroutineProvider Coroutiner { get; set; }
		
		/// <summary>
		/// The sequence stays held for the full 15 seconds before later commands run.
		/// </summary>
		public override void Execute() {
			Retain();
			Coroutiner.StartCoroutine(Coroutine());
		}

		IEnumerator Coroutine() {
			yield return new WaitForSeconds(15);
			Release();
		}
	}
}
