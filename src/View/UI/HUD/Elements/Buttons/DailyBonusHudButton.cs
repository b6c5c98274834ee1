/*
 * Opens the daily bonus window and is enabled only while the daily bonus is available.
 */
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class DailyBonusHudButton : HudWindowOpener
	{
		[Inject] public LogicQuests LogicQuests { get; set; }

		protected override bool CanBeEnabled => LogicQuests.DailyBonus.IsAvailable();

		public override WindowType Type => new WindowTypes.DailyBonus();
		
		protected override void OnElementShown(bool value)
		{
			// Turning the grid layout off and back on marks it for rebuild, so the siblings reflow
			// around this element.
			var layoutGroup = transform.parent.GetComponentInParent<GridLayoutGroup>();
			layoutGroup.enabled = false;
			layoutGroup.enabled = true;
		}
	}
}
