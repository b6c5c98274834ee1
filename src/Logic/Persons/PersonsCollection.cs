using System.Collections.Generic;
using System.Linq;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// The persons of the gym by id.
	/// </summary>
	public class PersonsCollection : Dictionary<int, Person>
	{
		/// <summary>
		/// An id no person has: one above the largest in use (0 for the first person).
		/// </summary>
		public int ProposeKey()
		{
			return Count == 0 ? 0 : Keys.Max() + 1;
		}
	}
}
