/*
 * Smart hint that appears when the daily backpack quest is completed but unclaimed, and asks the
 * quests window view model to claim it when clicked. Subscribe checks the current quest at once
 * and listens for later completions. A qualifying quest schedules TryShow after the configured
 * delay. The isOpening flag lets one show be scheduled per instance, and the disposed flag stops a
 * pending show from running after Unsubscribe.
 */
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.View.UI.Windows.Quests;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class BackPackSmartHint : SmartHintButton
	{
		[SerializeField, EditorAssigned] private DailyQuestsWindowViewModel viewModel;
		
		private bool disposed;

		[Inject] public LogicQuests Quests { get; set; }

		[Range(1, 5)] [EditorAssigned] [SerializeField] protected float delay = 3f;

		[Inject] public Core.Strange.Signals.QuestCompleted<DailyQuest, DailyQuestData> QuestCompleted { get; set; }

		public override void OnClick()
		{
			viewModel.TryClaimBackpack();
		}

		private void OnQuestCompleted(DailyQuest dailyQuest)
		{
			CheckQuest(dailyQuest);
		}

		protected override void Subscribe()
		{
			QuestCompleted.AddListener(OnQuestCompleted);
				
			// First throws if no quest of this type exists, so one must be present before
			// subscribing.
			var backPackQuest = Quests.DailyQuests.Quests.First(q => q.DailyQuestType == DailyQuestType.DailyQuest);
			CheckQuest(backPackQuest);
		}

		private bool isOpening;
		
		private void CheckQuest(DailyQuest backPackQuest)
		{
			if (backPackQuest.DailyQuestType == DailyQuestType.DailyQuest && backPackQuest.Completed && !backPackQuest.Claimed)
			{
				if (isOpening)
				{
					return;
				}
				
				isOpening = true;
				DOVirtual.DelayedCall(delay, () =>
				{
					if (!disposed)
					{
						TryShow();
					}
				}, true);
			}
		}

		protected override void Init()
		{
		}

		protected override void Unsubscribe()
		{
			QuestCompleted.RemoveListener(OnQuestCompleted);
			disposed = true;
		}
	}
}
