/*
 * Opens the daily quests window and is enabled outside edit mode once the quests are unlocked by
 * level. A badge shows the count delivered by DailyQuestsCountUpdated.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class DailyQuestsHudButton : HudWindowOpener
	{
		[EditorAssigned, SerializeField] protected Text questsCount;
        
		[Inject] public LogicQuests LogicQuests { get; set; }
		[Inject] public DailyQuestsCountUpdated DailyQuestsCountUpdated { get; set; }

		public override WindowType Type => new DailyQuests();
		
		protected override bool CanBeEnabled => !Gui.windows.states.inEditMode 
		                                        && LogicQuests.DailyQuests.IsAvailableByLevel();

		protected override void Start()
		{
			base.Start();
			DailyQuestsCountUpdated.AddListener(OnDailyQuestsUpdated);
		}
		
		private void OnDailyQuestsUpdated(int count)
		{
			// Counts above three show as "3+", e.g. 4 shows "3+" and 2 shows "2". The badge's
			// parent object is hidden when the count is zero or less.
			questsCount.text = count > 3 ? "3+" : count.ToString();
			questsCount.transform.parent.gameObject.SetActive(count > 0);
		}
	}
}
