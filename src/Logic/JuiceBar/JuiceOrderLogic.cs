/*
 * Wraps one JuiceOrder record and its timer, so orders can be sorted by time left and sped up or
 * claimed through the skip strategy. Orders whose timer has finished sort after all pending ones.
 * A skip either claims the order through LogicJuiceBar.ClaimOrder or fast-forwards the timer. Full
 * storage blocks a paid skip unless a tutorial is running. Cleanup removes the record from a
 * collection the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using UnityEngine;

namespace GalraLio.MyGym.Logic.JuiceBar
{
	public class JuiceOrderLogic : IComparer<JuiceOrderLogic>, ISkippable, IComparable<JuiceOrderLogic>, IComparable, ITimedProcess 
	{

		[Inject]
		public LogicJuiceBar LogicJuiceBar { get; set; }

		[Inject]
		public ISkipStrategy SkipStrategy { get; set; }

		[Inject]
		public SaveRequested SaveRequested { get; set; }

		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		[Inject]
		public IStorage Storage { get; set; }

		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		private readonly JuiceOrder data;

		/// <summary>
		/// Per-order override; while it is null, SkipSettings falls back to
		/// LogicJuiceBar.JuicerOrderSkipSettings.
		/// </summary>
		private ISkipSettings customSkipSettings;

		public JuiceOrderLogic(JuiceOrder data)
		{
			this.data = data;
		}

		public StorableType Type => data.id;
		public TimerFloat Time => data.time;

		/// <summary>
		/// Orders with time left sort by whole seconds, e.g. 12.7 s gives 12. Finished orders get
		/// Int32.MaxValue and so sort after every pending one.
		/// </summary>
		public int SortValue => Time.SecondsToFinish > 0f ? (int)Time.SecondsToFinish : Int32.MaxValue; 

		/// <summary>
		/// Sorts ascending by SortValue and puts null before any order.
		/// </summary>
		public int Compare(JuiceOrderLogic o1, JuiceOrderLogic o2)
		{
			if (o1 == null && o2 == null)
				return 0;

			if (o2 == null || o1 != null && o1.SortValue > o2.SortValue)
				return 1;

			if (o1 == null || o1.SortValue < o2.SortValue)
				return -1;

			return 0;
		}

		public string SkipContextTag => "JuiceOrder";

		public SkipMode SkipMode => LogicTutorial.IsTutorialRunning<JuiceBarTutorialSequence>() ? SkipMode.None : SkipStrategy.GetSkipMode(SkipSettings, TimeLeft);

		public ISkipSettings SkipSettings
		{
			get { return customSkipSettings ?? LogicJuiceBar.JuicerOrderSkipSettings; }
			set { customSkipSettings = value; }
		}

		public DateTime EndTime => DateTime.UtcNow + TimeSpan.FromSeconds(Time.SecondsToFinish);

		public float TotalTime => Time.SecondsTotal;

		public float TimeLeft => Time.SecondsToFinish;
		public Cost SkipCost => LogicTutorial.IsTutorialRunning<JuiceBarTutorialSequence>() ? null : SkipStrategy.GetSkipCost(SkipSettings, TimeLeft);

		/// <summary>
		/// Remove matches the record using the collection's own equality for JuiceOrder.
		/// </summary>
		public void Cleanup(ICollection<JuiceOrder> dataCollection)
		{
			dataCollection.Remove(data);
		}

		/// <summary>
		/// An order without a timer is claimed at once, without going through the skip strategy.
		/// </summary>
		public async Task<SkipResult> TrySkipAsync([CanBeNull] ISkipSettings customSettings = null)
		{
			if (Time == null)
				return ClaimOrder();

			// Full storage blocks the skip and raises StorageIsFull, except while any tutorial is
			// running.
			if (Storage.IsFull && !LogicTutorial.IsAnyTutorialRunning)
			{
				StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
				return SkipResult.Failed;
			}

			ISkipSettings skipSettings = customSettings ?? SkipSettings;
			var timeLeft = TimeLeft;
			var result = await SkipStrategy.TrySkipAsync(skipSettings, timeLeft, SkipContextTag);
			switch (result)
			{
				case SkipResult.Failed:
					Debug.LogWarning($"{SkipContextTag} skipping not allowed!");
					return SkipResult.Failed;
				case SkipResult.Skipped:
					return ClaimOrder();
				case SkipResult.TimeReduced:
					// E.g. a SkipRatio of 0.5 with 40 s left moves the timer 20 s closer to done.
					Time.FastForward(skipSettings.SkipRatio * timeLeft);
					break;
			}

			// Successful claims have already returned, so a save is requested here only after a
			// time reduction.
			SaveRequested.Dispatch(SaveType.OnThisFrame);

			return result;
		}

		/// <summary>
		/// Maps LogicJuiceBar.ClaimOrder's success flag to a skip result.
		/// </summary>
		private SkipResult ClaimOrder()
		{
			return LogicJuiceBar.ClaimOrder(this) ? SkipResult.Skipped : SkipResult.Failed;
		}

		public int CompareTo(JuiceOrderLogic other)
		{
			return Compare(this, other);
		}

		/// <summary>
		/// On the non-generic path, null sorts before this order and any other type throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (ReferenceEquals(null, obj))
				return 1;
			if (ReferenceEquals(this, obj))
				return 0;

			if (!(obj is JuiceOrderLogic))
				throw new ArgumentException($"Object must be of type {nameof(JuiceOrderLogic)}");

			return CompareTo((JuiceOrderLogic)obj);
		}

		/// <summary>
		/// Comparer&lt;T&gt;.Default calls CompareTo and treats null as smaller than any order, so
		/// these operators accept null on either side.
		/// </summary>
		public static bool operator <(JuiceOrderLogic left, JuiceOrderLogic right)
		{
			return Comparer<JuiceOrderLogic>.Default.Compare(left, right) < 0;
		}

		public static bool operator >(JuiceOrderLogic left, JuiceOrderLogic right)
		{
			return Comparer<JuiceOrderLogic>.Default.Compare(left, right) > 0;
		}

		public static bool operator <=(JuiceOrderLogic left, JuiceOrderLogic right)
		{
			return Comparer<JuiceOrderLogic>.Default.Compare(left, right) <= 0;
		}

		public static bool operator >=(JuiceOrderLogic left, JuiceOrderLogic right)
		{
			return Comparer<JuiceOrderLogic>.Default.Compare(left, right) >= 0;
		}
	}
}
