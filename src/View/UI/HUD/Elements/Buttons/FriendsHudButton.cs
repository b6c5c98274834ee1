/*
 * Opens the friends list window, enabled only while the friends tutorial sequence is running or
 * after it has finished.
 */
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class FriendsHudButton : HudWindowOpener
	{
		[Inject] public LogicQuests Quests { get; set; }
		[Inject] public LogicTutorial LogicTutorial { get; set; }

		protected override bool CanBeEnabled => LogicTutorial.IsTutorialRunning<FriendsTutorialSequence>() || LogicTutorial.IsTutorialFinished<FriendsTutorialSequence>();

		public override WindowType Type => new FriendsList();
	}
}
