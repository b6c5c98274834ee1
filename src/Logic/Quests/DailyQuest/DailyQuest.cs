/*
 * Abstract base for daily quests. The Create factory picks a concrete subclass from the quest type
 * stored in the data, and Reward builds rewards from that data before passing them through the
 * reward modifiers. Claiming starts a cooldown timer from the time-out provider and subscribes the
 * quest to time updates. OnTimeRunOut unsubscribes it, and OnPostLoad subscribes again for loaded
 * quests that still have a timer. While the timer runs, the remaining time can be skipped or
 * reduced through the injected skip strategy, and a successful skip requests a save on the same
 * frame.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.DailyQuest.Types;
using GalraLio.MyGym.Logic.Quests.Events;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;
using IDateTime = GalraLio.MyGym.Core.IDateTime;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest
{
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class DailyQuest : BaseQuestLogic<DailyQuest, DailyQuestData>, ISkippable, ITimedProcess
	{
		/// <summary>
		/// When modifiers is null the empty array is kept, so ApplyBonusesToObjectiveReward returns
		/// the base reward unchanged.
		/// </summary>
		protected DailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null) : base(data)
		{
			if (modifiers != null)
				this.rewardModifiers = modifiers;
		}

		[Inject] public IDailyQuestsTimeOutProvider TimeOutProvider { get; set; }
		[Inject] public LogicQuests LogicQuests { get; set; }
		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject] public ISkipStrategy SkipStrategy { get; set; }
		[Inject] public SaveRequested SaveRequested { get; set; }
		[Inject] public IDateTime DateTime { get; set; }

		public override QuestRewards Reward
		{
			get
			{
				var baseReward = new QuestRewards
				(
					new CurrencyQuestRewardItem<Coins>(data.rewardCoins), new ExpQuestRewardItem(data.rewardExp)
				);

				// For the DailyQuest type the coin and experience reward is dropped entirely. It
				// is replaced by one unit of RewardResource plus two Wrench, and modifiers still
				// apply afterwards.
				if (DailyQuestType == DailyQuestType.DailyQuest)
				{
					baseReward = new QuestRewards
					(
						new ResourceQuestRewardItem(RewardResource, 1)
					);

					baseReward += new QuestRewards(
						new ResourceQuestRewardItem(Storable.OfType<Wrench>(), 2)
					);
				}

				return ApplyBonusesToObjectiveReward(baseReward);
			}
		}

		public abstract DailyQuestType DailyQuestType { get; }
		public abstract string Title { get; }
		public abstract Sprite Icon { get; }
		public virtual Sprite SecondaryIcon { get;  }
		public virtual GameObject Preview { get;  }

		public override StorableType RewardResource => data.rewardResource;
		public override int IterationsGoal => data.iterationsGoal;
		public int RelatedId => data.relatedId;
		public Exercise Exercise => data.exercise;
		public EstateType Equipment => data.equipment;
		public float Complexity => data.complexity;

		public abstract QuestHintResult PerformHint();

		#region Skipping

		private readonly IQuestRewardModifier<DailyQuest>[] rewardModifiers = new IQuestRewardModifier<DailyQuest>[] { };

		private ISkipSettings customSkipSettings = null;

		public string SkipContextTag => "DailyQuest";
		/// <summary>
		/// Without a timer skipping is disabled. Otherwise the strategy decides from the current
		/// settings and the seconds left.
		/// </summary>
		public SkipMode SkipMode => Timer == null
			? SkipMode.Disabled
			: SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

		public ISkipSettings SkipSettings
		{
			// A custom value overrides the shared settings from LogicQuests. Setting it to null
			// falls back to them again.
			get { return customSkipSettings ?? LogicQuests.DailyQuests.QuestSkipSettings; }
			set { customSkipSettings = value; }
		}

		/// <summary>
		/// Projects the finish moment from the current UTC time plus the remaining seconds; for
		/// example, 90 seconds left gives now plus 90 seconds.
		/// </summary>
		public DateTime EndTime => Timer == null
			? DateTime.MinValue
			: DateTime.UtcNow + TimeSpan.FromSeconds(Timer.SecondsToFinish);

		public float TotalTime => Timer?.SecondsTotal ?? 0;
		public float TimeLeft => Timer?.SecondsToFinish ?? 0;

		public async Task<SkipResult> TrySkipAsync(ISkipSettings customSettings = null)
		{
			if (Timer == null)
				return SkipResult.Failed;

			ISkipSettings actualSettings = customSettings ?? SkipSettings;
			// The remaining time is captured before the await, so a reduction is based on the time
			// left when the skip was requested.
			float neededTimeToSkip = TimeLeft;

			SkipResult result = await SkipStrategy.TrySkipAsync(actualSettings, neededTimeToSkip, SkipContextTag);

			if (result == SkipResult.Skipped)
			{
				Timer.FastForward(Timer.SecondsToFinish);
				await 0.1f;
			}
			else if (result == SkipResult.TimeReduced)
			{
				// Forwards by a fraction of the captured time; for example, SkipRatio 0.5 with 600
				// seconds left forwards 300 seconds.
				Timer.FastForward(actualSettings.SkipRatio * neededTimeToSkip);
			}
			else
			{
				Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
				return SkipResult.Failed;
			}

			// Reached only for Skipped or TimeReduced, because every other result returns Failed
			// above without saving.
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			return result;
		}

		/// <summary>
		/// Null when there is no timer, matching the Disabled skip mode.
		/// </summary>
		public Cost SkipCost => Timer == null ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

		#endregion

		public static DailyQuest Create(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
		{
			switch (data.dailyQuestType)
			{
				case DailyQuestType.Stats:
					return new StatsDailyQuest(data, modifiers);
				case DailyQuestType.Exercise:
					return new ExerciseDailyQuest(data, modifiers);
				case DailyQuestType.ExerciseTier:
					return new ExerciseTierDailyQuest(data, modifiers);
				case DailyQuestType.ExerciseTotal:
					return new ExerciseTotalDailyQuest(data, modifiers);
				case DailyQuestType.Equipment:
					return new EquipmentDailyQuest(data, modifiers);
				case DailyQuestType.VisitorQuest:
					return new VisitorDailyQuest(data, modifiers);
				case DailyQuestType.DailyQuest:
					return new BackPackDailyQuest(data, modifiers);
				case DailyQuestType.ClaimDailyReward:
					return new DailyBonusDailyQuest(data, modifiers);
				case DailyQuestType.VideoAd:
					return new VideoAdDailyQuest(data, modifiers);
				case DailyQuestType.BuyEquip:
					return new BuyEquipDailyQuest(data, modifiers);
				// Any quest type without a case here throws, so every new type needs its own
				// branch.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			base.OnPostLoad(timePassedSinceSave, loadTimeUTC);

			// Loaded quests with a running timer join time updates again, as OnClaim does for
			// fresh claims.
			if (Timer != null)
				StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);

			// A claimed quest that lost its timer is pushed through OnTimeRunOut, which also sends
			// the unsubscribe event.
			if (data.timer == null && Claimed)
			{
				Debug.LogWarning("DailyQestLogic - OnPostLoad: no timer in claimed quest. Trying to recreate");

				OnTimeRunOut();
			}

			// Fills in missing rewards for DailyQuest-type data. The integer Random.Range excludes
			// its maximum, so coins become 1 or 2 and experience is always 1.
			if (DailyQuestType == DailyQuestType.DailyQuest && data.rewardResource.IsUnknown)
			{
				data.rewardCoins = Random.Range(1, 3);
				data.rewardExp = Random.Range(1, 1);
				data.rewardResource = Storable.OfType<Brick>();
			}
		}

		public override void CompleteStep()
		{
			// With the questsBooster debug flag on, every step counts as 100 steps, except for the
			// DailyQuest type, which always counts normally.
			if (!DebugHacks.questsBooster || DailyQuestType == DailyQuestType.DailyQuest)
				base.CompleteStep();
			else
				base.CompleteSteps(100);
		}

		public override void CompleteSteps(int steps)
		{
			if (!DebugHacks.questsBooster || DailyQuestType == DailyQuestType.DailyQuest)
				base.CompleteSteps(steps);
			else
				base.CompleteSteps(100);
		}

		protected override void OnClaim()
		{
			// The cooldown length comes from the time-out provider for this quest. The timer is
			// stored in data, so it is saved with the quest.
			data.timer = new TimerFloat(TimeOutProvider.GetTimeOutAfter(this));
			StaticEvent<CompleteDailyActivity.Delegate>.Send();
			StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);
		}

		protected override void OnTimeRunOut()
		{
			base.OnTimeRunOut();
			StaticEvent<UnSubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Send(this);
		}
		private QuestRewards ApplyBonusesToObjectiveReward(QuestRewards accumulatedResult)
		{
			// Modifiers run in array order, each receiving the previous modifier's result, so
			// reordering them can change the final reward.
			foreach (var modifier in rewardModifiers)
				accumulatedResult = modifier.ApplyChangeIfNecessaryTo(this, accumulatedResult);

			return accumulatedResult;
		}
	}
}
