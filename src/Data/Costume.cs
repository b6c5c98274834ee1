/*
 * Holds one costume row loaded from CSV, with each field bound to the column named in its
 * attribute: view type and index, body part, gender, race, the any flags, and texture and mesh
 * ids.
 */
using System;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data
{
	public class Costume
	{
		[CSVName("Any View Type")]
		public bool anyViewType;

		[CSVName("View Type")]
		public PersonAppearance.ViewType viewType;

		[CSVName("View Type Index")]
		public int viewTypeIndex;

		[CSVName("Part Type")]
		public PersonAppearance.BodyPart.PartType partType;

		[CSVName("Gender")]
		public PersonAppearance.Gender gender;

		[CSVName("Any Race")]
		public bool anyRace;

		[CSVName("Race")]
		public PersonAppearance.Race race;

		[CSVName("Texture Id")]
		public int textureId;

		[CSVName("Mesh Id")]
		public int meshId;
	}
}
