using System.Linq;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// How much an exercise (and, through its top tier exercise, an equipment) trains each body
	/// stat.
	/// </summary>
	public class Stats
	{
		/// <summary>
		/// A stat and its amount; statIndex is the ExerciseType value.
		/// </summary>
		public struct Entry
		{
			public int statIndex;

			public int statValue;
		}

		/// <summary>
		/// The largest stat value the shop's stat bar shows.
		/// </summary>
		private const int MaxShownValue = 4;

		public int arms;

		public int legs;

		public int torso;

		public int cardio;

		public Stats()
		{
		}

		public Stats(int arms, int legs, int torso, int cardio)
		{
			this.arms = arms;
			this.legs = legs;
			this.torso = torso;
			this.cardio = cardio;
		}

		public int Get(ExerciseType type)
		{
			switch (type)
			{
				case ExerciseType.Arms:
					return arms;
				case ExerciseType.Legs:
					return legs;
				case ExerciseType.Torso:
					return torso;
				case ExerciseType.Cardio:
					return cardio;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Every stat, the largest first; equal values keep the ExerciseType order.
		/// </summary>
		public Entry[] GetSorted()
		{
			return new[] { ExerciseType.Arms, ExerciseType.Legs, ExerciseType.Torso, ExerciseType.Cardio }
				.Select(type => new Entry { statIndex = (int) type, statValue = Get(type) })
				.OrderByDescending(entry => entry.statValue)
				.ToArray();
		}

		/// <summary>
		/// The stat trained most.
		/// </summary>
		public ExerciseType Type
		{
			get { return (ExerciseType) GetSorted()[0].statIndex; }
		}

		/// <summary>
		/// The amount of the main stat, at most the largest value the stat bar shows.
		/// </summary>
		public float MainNormalizedValue
		{
			get { return System.Math.Min(Get(Type), MaxShownValue); }
		}
	}
}
