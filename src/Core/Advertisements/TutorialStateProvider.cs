/*
 * Reports whether a tutorial is running; an unset LogicTutorial counts as none running.
 */
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Core.Advertisements
{
	public class TutorialStateProvider : ITutorialStateProvider
	{
		public LogicTutorial LogicTutorial { get; set; }

		public bool IsAnyTutorialRunning => LogicTutorial?.IsAnyTutorialRunning ?? false;
	}
}
