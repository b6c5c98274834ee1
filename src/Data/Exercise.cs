using System;
using Newtonsoft.Json;
using GalraLio.MyGym.Data.Estate;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "_actions" table: an exercise of an equipment (its tier, icon index and
	/// duration), whether and how it can be skipped, what it pays and the stats it trains. Saves
	/// keep only its id (ExerciseJsonConverter).
	/// </summary>
	[JsonConverter(typeof(ExerciseJsonConverter))]
	public class Exercise
	{
		public enum InterruptType
		{
			/// <summary>
			/// Skipped at no cost.
			/// </summary>
			ForFree,

			/// <summary>
			/// Skipped for FitBucks, free under the free skip threshold.
			/// </summary>
			ForBucks,

			/// <summary>
			/// Skipped for FitBucks, never for free.
			/// </summary>
			ForBucksNoFree,

			Uninterruptable
		}

		/// <summary>
		/// What one exercise pays: coins and experience.
		/// </summary>
		public struct Profits
		{
			public int coins;

			public int exp;
		}

		public int id;

		public int tier;

		/// <summary>
		/// Index of the exercise sprite of the equipment.
		/// </summary>
		public int icon;

		public TimeSpan duration;

		public InterruptType interruptType;

		public int coins;

		public int exp;

		public int arms;

		public int legs;

		public int torso;

		public int cardio;

		private Stats stats_;

		/// <summary>
		/// The equipment type this exercise belongs to; linked after the tables are loaded.
		/// </summary>
		[JsonIgnore]
		public EstateType equipment { get; set; }

		[JsonIgnore]
		public Stats stats
		{
			get { return stats_ ?? (stats_ = new Stats(arms, legs, torso, cardio)); }
		}

		[JsonIgnore]
		public Profits profits
		{
			get { return new Profits { coins = coins, exp = exp }; }
		}
	}

	/// <summary>
	/// Writes an exercise as its id and reads it back as the row of DataTables.exercises with that
	/// id (null when the table has none).
	/// </summary>
	public class ExerciseJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Exercise);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((Exercise) value).id);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			int id = Convert.ToInt32(reader.Value);
			Exercise exercise;
			return DataTables.instance.exercises != null && DataTables.instance.exercises.TryGetValue(id, out exercise)
				? exercise
				: null;
		}
	}
}
