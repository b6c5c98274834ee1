using System;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Sport
{
	/// <summary>
	/// One row of the "sportExercises" table: a training on a sport equipment (the estate type
	/// id) that turns a sportsman of one type into another. It uses the exercise of the given
	/// tier of the equipment, spends one sport resource, opens at a player level (leverRequired)
	/// and lasts duration.
	/// </summary>
	public class SportExercise
	{
		public int id;

		public int equipmentId;

		public SportsmanType trainFrom;

		public SportsmanType trainTo;

		public int exerciseTier;

		public StorableType needResource;

		public int leverRequired;

		public TimeSpan duration;

		/// <summary>
		/// Text id of the sportsman it trains to; filled after the tables are loaded.
		/// </summary>
		public string sportLocNameId { get; set; }
	}
}
