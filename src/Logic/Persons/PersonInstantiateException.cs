using System;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// Thrown when no kind of person accepts a saved person data.
	/// </summary>
	public class PersonInstantiateException : Exception
	{
		public PersonInstantiateException(string message) : base(message)
		{
		}
	}
}
