using System;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// How a person looks: gender, race and body type, and the outfit parts picked from the
	/// "costumes" table (a texture and a mesh id per body part). A value type, so a copy made for
	/// a new person can change without touching the person it was taken from.
	/// </summary>
	[Serializable]
	public struct PersonAppearance
	{
		/// <summary>
		/// The kind of outfit a row of the costumes table is for.
		/// </summary>
		public enum ViewType
		{
			Gym,
			Sport,
			Trainer
		}

		public enum Gender
		{
			Male,
			Female
		}

		public enum Race
		{
			Caucasian,
			African,
			Asian
		}

		/// <summary>
		/// A visitor comes in Fat, gets Normal halfway through his quest and Strong at its end.
		/// </summary>
		public enum BodyType
		{
			Normal,
			Fat,
			Strong
		}

		/// <summary>
		/// One part of the outfit.
		/// </summary>
		[Serializable]
		public struct BodyPart
		{
			public enum PartType
			{
				Body,
				Head,
				Legs
			}

			public PartType partType;

			public int textureId;

			public int meshId;
		}

		public ViewType viewType;

		public Gender gender;

		public Race race;

		public BodyType bodyType;

		public BodyPart[] parts;
	}
}
