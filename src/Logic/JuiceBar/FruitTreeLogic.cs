/*
 * Tracks one fruit tree's unlock state, its fruit count and a single regeneration timer. The timer
 * counts down to a full tree, not to the next fruit. Skipping, collecting, loading and periodic
 * updates all change the shared FruitTree data. RegenNextTimeLeft and DoUpdateTimerAndFruits turn
 * that full-refill timer into per-fruit time and whole fruits. Changes are announced through
 * OnFruitTreeUpdated, and unlocking and skipping also request a save. The injected services must
 * be set before any member that uses them is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using UnityEngine;

namespace GalraLio.MyGym.Logic.JuiceBar
{
	public class FruitTreeLogic : ISkippable, ITimedProcess
	{

		[Inject]
		public LogicJuiceBar LogicJuiceBar { get; set; }

		[Inject]
		public IStorage Storage { get; set; }

		[Inject]
		public ISkipStrategy SkipStrategy { get; set; }

		[Inject]
		public SaveRequested SaveRequested { get; set; }

		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		[Inject]
		public IRewarder Rewarder { get; set; }

		[Inject]
		public IAnalytics Analytics { get; set; }

		[Inject]
		public IDateTime DateTime { get; set; }

		public event Action<FruitTreeLogic> OnFruitTreeUpdated;

		/// <summary>
		/// Mutable tree state shared by every method here; all changes are written into this record
		/// rather than into fields of this class.
		/// </summary>
		private readonly FruitTree data;

		/// <summary>
		/// Per-tree override; while it is null, SkipSettings falls back to
		/// LogicJuiceBar.FruitTreeSkipSettings.
		/// </summary>
		private ISkipSettings customSkipSettings;

		public FruitTreeLogic(FruitTree data, FruitTreeDefinition definition)
		{
			this.data = data;
			this.Definition = definition;
		}

		public FruitTreeDefinition Definition { get; }

		/// <summary>
		/// The time to the next fruit is the full-refill timer minus one regen period for each
		/// fruit after the next one. E.g. with max 5, 2 fruits, regen 60 s and 150 s left: 150 -
		/// (5-2-1)*60 = 30 s. It returns 0 when there is no timer, no regen time or the tree is
		/// full.
		/// </summary>
		public float RegenNextTimeLeft
		{
			get
			{
				if (!(data.maxFruitsRegenTimer != null && Definition.regenTime > TimeSpan.Zero && data.numFruits < Definition.maxFruits))
					return 0f;

				return Math.Max(0f, data.maxFruitsRegenTimer.SecondsToFinish - Math.Max(0, Definition.maxFruits - data.numFruits - 1) * (float)Definition.regenTime.TotalSeconds);
			}
		}

		public bool IsAtCap => data.numFruits >= Definition.maxFruits;

		public bool Unlocked => data.unlocked;

		public int NumFruits => data.numFruits;
		public string SkipContextTag => "FruitTree";

		/// <summary>
		/// During the juice bar tutorial skipping is off: the mode is None here and SkipCost
		/// returns null.
		/// </summary>
		public SkipMode SkipMode => LogicTutorial.IsTutorialRunning<JuiceBarTutorialSequence>() ? SkipMode.None : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

		public ISkipSettings SkipSettings
		{
			get { return customSkipSettings ?? LogicJuiceBar.FruitTreeSkipSettings; }
			set { customSkipSettings = value; }
		}

		public DateTime EndTime => DateTime.UtcNow + TimeSpan.FromSeconds(TimeLeft);

		/// <summary>
		/// Seconds per fruit as shown to the skip UI: the full regenTime of one fruit.
		/// </summary>
		public float TotalTime => (float)Definition.regenTime.TotalSeconds;

		public float TimeLeft => RegenNextTimeLeft;

		public Cost SkipCost => LogicTutorial.IsTutorialRunning<JuiceBarTutorialSequence>() ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

		/// <summary>
		/// Returns Failed without charging when the feature can't be used. Otherwise it charges
		/// through SkipStrategy, applies the outcome to the fruit count and timer, requests a save
		/// and raises OnFruitTreeUpdated.
		/// </summary>
		public async Task<SkipResult> TrySkipAsync([CanBeNull] ISkipSettings customSettings = null)
		{
			var canUse = LogicJuiceBar.CanUseMyFeature;
			if (!canUse.CanUse)
				return SkipResult.Failed;

			ISkipSettings skipSettings = customSettings ?? SkipSettings;
			// Read once so the fast-forward below uses the same time that was passed to the skip
			// strategy.
			var timeLeft = TimeLeft;
			var result = await SkipStrategy.TrySkipAsync(skipSettings, timeLeft, SkipContextTag);
			switch (result) {
				case SkipResult.Failed:
					Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
					return SkipResult.Failed;
				case SkipResult.Skipped:
					// A full skip grants one fruit and restarts the timer for the remaining gap at
					// the full per-fruit time, so partial progress is dropped. E.g. max 5, now 3
					// fruits, regen 60 s: the timer becomes 120 s.
					++data.numFruits;
					if (data.numFruits < Definition.maxFruits && Definition.regenTime > TimeSpan.Zero)
					{
						int count = Definition.maxFruits - data.numFruits;
						float secondsToFinish = count * (float)Definition.regenTime.TotalSeconds;
						data.maxFruitsRegenTimer = secondsToFinish > 0f ? new TimerFloat(secondsToFinish) : null;
					}
					else
						data.maxFruitsRegenTimer = null;
					break;
				case SkipResult.TimeReduced:
					// Moves the full-refill timer forward by the reduced share of the next fruit's
					// wait. A fruit is added here only if the whole timer ran out; otherwise a
					// later UpdateTimerAndFruits credits fruits from the remaining time.
					data.maxFruitsRegenTimer.FastForward(skipSettings.SkipRatio * timeLeft);
					if (data.maxFruitsRegenTimer.SecondsToFinish <= 0f)
					{
						++data.numFruits;
						data.maxFruitsRegenTimer = null;
					}
					break;
			}
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			OnFruitTreeUpdated?.Invoke(this);
			return result;
		}

		/// <summary>
		/// Logs a warning and fails when the tree is already unlocked or the player is below
		/// unlockLevel. It also returns false, with no log, when SpendMoney fails, and passes
		/// spendBucksIfNecessary to SpendMoney unchanged.
		/// </summary>
		public bool TryToUnlock(bool spendBucksIfNecessary)
		{
			if (!data.unlocked)
			{
				if (Definition.unlockLevel <= PlayerProfile.level)
				{
					Cost cost = Definition.Cost;
					if (cost.isFree || PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("BuyFruitTree", Definition.name), spendBucksIfNecessary))
					{
						PerformTreeUnlock();
						return true;
					}
				}
				else
				{
					Debug.LogWarningFormat("Logic error: Cannot unlock Fruit tree '{0}', required level is: {1}, current: {2}!", Definition.name, Definition.unlockLevel, PlayerProfile.level);
				}
			}
			else
			{
				Debug.LogWarningFormat("Logic error: Cannot unlock Fruit tree '{0}', it's already unlocked!", Definition.name);
			}

			return false;
		}

		/// <summary>
		/// Moves all fruits into storage as a reward and returns the amount. It returns -1 when the
		/// tree is locked, empty or the storage is full.
		/// </summary>
		public int CollectFruits()
		{
			if (!data.unlocked || data.numFruits <= 0)
				return -1;

			//We cannot collect fruits, when our storage is full
			if (Storage.IsFull)
				return -1;

			int amount = data.numFruits;
			Rewarder.GiveReward(new ResourcesReward(Definition.type, amount, new MoneyInfo("FruitTree", Definition.name), true));
			data.numFruits = 0;

			StaticEvent<HarvestFruits.Delegate, StorableType, int>.Send(Definition.type, amount);

			// This must run after numFruits is reset, because a fresh timer is sized from the new,
			// empty count.
			UpdateTimerAfterCollection(amount);

			OnFruitTreeUpdated?.Invoke(this);
			Analytics.GameEvent("Collect Fruit", new GameEventParam("Level", PlayerProfile.level), new GameEventParam("Fruit Name", Definition.type.ToString()), new GameEventParam("Amount", amount));
			return amount;
		}

		/// <summary>
		/// Only free trees unlock automatically once the player's level allows. In every other case
		/// listeners are just told to refresh.
		/// </summary>
		public void AutoUnlockOrUpdate()
		{
			if (!data.unlocked && Definition.unlockLevel <= PlayerProfile.level && Definition.Cost.isFree)
			{
				PerformTreeUnlock();
			}
			else
			{
				OnFruitTreeUpdated?.Invoke(this);
			}
		}

		private void PerformTreeUnlock()
		{
			data.unlocked = true;
			// A new tree starts full, so no regen timer is created.
			data.numFruits = Definition.maxFruits;
			OnFruitTreeUpdated?.Invoke(this);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		/// <summary>
		/// An existing timer keeps its progress and gains one regen period per collected fruit,
		/// e.g. 90 s left, 3 collected, regen 60 s gives 270 s. With no timer, because the tree was
		/// full, a fresh one covers the whole gap. With no regen time or a full tree, the timer is
		/// cleared.
		/// </summary>
		private void UpdateTimerAfterCollection(int collected)
		{
			if (Definition.regenTime > TimeSpan.Zero && data.numFruits < Definition.maxFruits)
			{
				if (data.maxFruitsRegenTimer != null)
				{
					data.maxFruitsRegenTimer = new TimerFloat(data.maxFruitsRegenTimer.SecondsToFinish + collected * (float) Definition.regenTime.TotalSeconds);
				}
				else
				{
					data.maxFruitsRegenTimer = new TimerFloat((Definition.maxFruits - data.numFruits) * (float) Definition.regenTime.TotalSeconds);
				}
			}
			else
				data.maxFruitsRegenTimer = null;
		}

		/// <summary>
		/// Applies offline time to the timer and credits earned fruits, but raises no
		/// OnFruitTreeUpdated. It does nothing when no timer is running.
		/// </summary>
		public void UpdateTimerAfterLoad(TimeSpan timePassedSinceSave)
		{
			float timePassed = (float) timePassedSinceSave.TotalSeconds;

			if (data.maxFruitsRegenTimer != null)
			{
				data.maxFruitsRegenTimer.FastForward(timePassed);
				DoUpdateTimerAndFruits();
			}
		}

		/// <summary>
		/// Wraps the update with the change event and returns whether the fruit count or timer
		/// changed.
		/// </summary>
		public bool UpdateTimerAndFruits()
		{
			if (DoUpdateTimerAndFruits())
			{
				OnFruitTreeUpdated?.Invoke(this);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Turns elapsed timer progress into whole fruits and rebuilds the timer for the rest,
		/// returning true when data changed. An expired timer fills the tree at once.
		/// </summary>
		private bool DoUpdateTimerAndFruits()
		{
			if (!data.unlocked || data.maxFruitsRegenTimer == null)
				return false;

			if (data.maxFruitsRegenTimer.SecondsToFinish <= 0f)
			{
				data.maxFruitsRegenTimer = null;
				data.numFruits = Definition.maxFruits;
				return true;
			}
			//sanity check, it should be there
			if (Definition.regenTime > TimeSpan.Zero)
			{
				// Fractional fruits earned so far, capped at the gap. E.g. regen 60s, 30s left,
				// gap 3: 2.5.
				float maxAllowedFruits = Math.Min(Definition.maxFruits - data.numFruits, (Definition.maxFruits - data.numFruits) - data.maxFruitsRegenTimer.SecondsToFinish / (float) Definition.regenTime.TotalSeconds);
				// Clamped again so the count never goes past maxFruits.
				int getFruits = Math.Min(Definition.maxFruits - data.numFruits, Mathf.FloorToInt(maxAllowedFruits));
				if (getFruits > 0)
				{
					data.numFruits += getFruits;
					if (data.numFruits == Definition.maxFruits)
					{
						data.maxFruitsRegenTimer = null;
						return true;
					}

					// The unfinished fraction carries over. In the 2.5 case, 2 fruits are added,
					// leaving a gap of 1, so 1*60 - 0.5*60 = 30 s remain.
					float secondsToFinish = (Definition.maxFruits - data.numFruits) * (float) Definition.regenTime.TotalSeconds - (maxAllowedFruits - getFruits) * (float) Definition.regenTime.TotalSeconds;
					data.maxFruitsRegenTimer = secondsToFinish > 0f ? new TimerFloat(secondsToFinish) : null;
					return true;
				}
			}
			else
			{
				// Without a regen time no fruit can be scheduled, so the timer is dropped.
				data.maxFruitsRegenTimer = null;
				return true;
			}

			return false;
		}
	}
}
