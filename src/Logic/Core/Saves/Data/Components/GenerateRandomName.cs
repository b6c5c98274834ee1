using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	/// <summary>
	/// Makes up a person's name for the gender, with or without a last name.
	/// </summary>
	public delegate string GenerateRandomName(PersonAppearance.Gender gender, bool withLastName);
}
