/*
 * View model for the HQ window. At Start it collects the child category view models and sorts them
 * into staff, leaderboard and achievements slots by the window each one opens. Every category
 * click dispatches a window request for that category's window type. Lock texts, unlock levels and
 * lock states are pushed to the categories at Start and again on each level-up.
 * NewTrainersAvailable is a bound flag that the window sets from its options.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI
{
	[Binding]
	public class HqViewModel : WindowViewModel
	{
		private HqCategoryViewModel staffViewModel;
		private HqCategoryViewModel leaderboardViewModel;
		private HqCategoryViewModel achievementsViewModel;
		private bool newTrainersAvailable;

		/// <summary>
		/// Each slot setter notifies bindings only when the value actually changes, so assigning
		/// the same category twice raises no second notification.
		/// </summary>
		public HqCategoryViewModel StaffViewModel
		{
			get => staffViewModel;
			set
			{
				if (Equals(staffViewModel, value)) return;
				staffViewModel = value;
				OnPropertyChanged(nameof(StaffViewModel));
			}
		}

		public HqCategoryViewModel LeaderboardViewModel
		{
			get => leaderboardViewModel;
			set
			{
				if (Equals(leaderboardViewModel, value)) return;
				leaderboardViewModel = value;
				OnPropertyChanged(nameof(LeaderboardViewModel));
			}
		}

		public HqCategoryViewModel AchievementsViewModel
		{
			get => achievementsViewModel;
			set
			{
				if (Equals(achievementsViewModel, value)) return;
				achievementsViewModel = value;
				OnPropertyChanged(nameof(AchievementsViewModel));
			}
		}

		[Inject]
		public WindowRequestSignal WindowRequestSignal { get; set; }
		
		[Inject]
		public LevelUpSignal LevelUpSignal { get; set; }
		
		[Inject]
		public Logic.Trainers.Facade.LogicTrainers LogicTrainers { get; set; }

		[Inject] public MyGym.Data.Leaderboards.Leaderboards Leaderboards { get; set; }
		
		[Inject] public LogicRankAchievements LogicRankAchievements { get; set; }

		[Binding]
		public bool NewTrainersAvailable
		{
			get => newTrainersAvailable;
			set
			{
				if (newTrainersAvailable == value) return;

				newTrainersAvailable = value;
				OnPropertyChanged(nameof(NewTrainersAvailable));
			}
		}

		protected override void Start()
		{
			base.Start();

			LevelUpSignal.AddListener(OnLevelUp);

			// Categories opening any other window still receive the click handler but fill no
			// slot.
			var categories = GetComponentsInChildren<HqCategoryViewModel>();
			foreach (var category in categories)
			{
				category.ClickAction += ShowWindow;

				if (category.WindowToOpen is WindowTypes.Leaderboard)
				{
					LeaderboardViewModel = category;
				}
				else if (category.WindowToOpen is WindowTypes.Trainers)
				{
					StaffViewModel = category;
				}
				else if (category.WindowToOpen is WindowTypes.RankAchievements)
				{
					AchievementsViewModel = category;
				}
			}

			// UpdateValues expects all three slots to have been filled by the loop above.
			UpdateValues();
		}

		private void OnLevelUp(int level)
		{
			UpdateValues();
		}

		private void UpdateValues()
		{
			StaffViewModel.LockedTextLocKey = "shopUnlockAt";
			StaffViewModel.UnlockLevel = LogicTrainers.UnlockLevel;
			StaffViewModel.IsLocked = LogicTrainers.IsLocked;

			LeaderboardViewModel.LockedTextLocKey = "leaderboardUnlockAt";
			LeaderboardViewModel.UnlockLevel = Leaderboards.UnlockLevel;
			LeaderboardViewModel.IsLocked = Leaderboards.IsLocked;
			
			// Achievements receive only an unlock level; their lock text and lock state stay as
			// the category already holds them.
			AchievementsViewModel.UnlockLevel =  LogicRankAchievements.UnlockLevel;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			LevelUpSignal?.RemoveListener(OnLevelUp);
			
			// Children are queried again here, so handlers are removed from the categories present
			// at destroy time.
			var categories = GetComponentsInChildren<HqCategoryViewModel>();
			foreach (var category in categories)
			{
				category.ClickAction -= ShowWindow;
			}
		}
		
		private void ShowWindow(WindowType type)
		{
			WindowRequestSignal.Dispatch(type);
		}
	}
}
