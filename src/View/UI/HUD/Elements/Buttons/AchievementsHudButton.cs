/*
 * Shows a rank-achievements HUD button with a badge counting tasks that are completed but not yet
 * claimed. The badge refreshes on claim, completion and rank signals, on the first game start, and
 * on every enablement check. The button can be enabled only outside edit mode and while at least
 * one task is completed, whether claimed or not.
 */
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Achievements.Facade;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class AchievementsHudButton : HudButton
	{
		[CanBeNull, EditorAssigned, SerializeField]
		protected Text counter;

		[CanBeNull, EditorAssigned, SerializeField]
		protected GameObject counterObject;
		
		[Inject] public LogicRankAchievements Achievements { get; set; }
		[Inject] public AchievementComplete AchievementComplete { get; set; }
		[Inject] public AchievementClaimed AchievementClaimed { get; set; }
		[Inject] public RankUpdated RankUpdated { get; set; }
		[Inject] public GameStarted GameStarted { get; set; }

		protected override bool CanBeEnabled
		{
			get
			{
				if (Gui.windows.states.inEditMode)
				{
					return false;
				}

				UpdateCounter();
				var count = Achievements.tasks.Count(t => t.completed);
				return count > 0;
			}
		}
		
		protected override void Start()
		{
			base.Start();

			AchievementClaimed?.AddListener(UpdateCounter);
			AchievementComplete?.AddListener(UpdateCounter);
			// AddOnce means only the first game start triggers this refresh.
			GameStarted.AddOnce((isInitialSave) => UpdateCounter());
			RankUpdated?.AddListener( (rank) => UpdateCounter());
		}

		private void UpdateCounter()
		{
			var count = Achievements.tasks.Count(t => t.completed && !t.claimed);

			// Counts above three collapse to "3+": 5 shows "3+", 3 shows "3". The badge object is
			// hidden at zero.
			counter.text = count <= 3 ? count.ToString() : "3+";
			counterObject.SetActive(count > 0);
		}
	}
}
