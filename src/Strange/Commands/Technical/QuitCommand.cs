/*
 * Reports a Quit analytics event with IsCriticalError set to 1 or 0 from the injected flag, then
 * quits. The event is skipped when no analytics instance is injected.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Analytics;
using UnityEngine;

namespace GalraLio.MyGym.Strange.Commands.Technical {
	public class QuitCommand: Command {
		[Inject]
		public bool CriticalError { get; set; }
		
		[Inject]
		public IAnalytics Analytics { get; set; }
		
		public override void Execute() {
			Analytics?.GameEvent("Quit", "IsCriticalError", CriticalError ? 1 : 0);
			
			Application.Quit();
		}
	}
}
