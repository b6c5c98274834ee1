using System.Collections.Generic;
using GalraLio.MyGym.Logic.Serialization;

namespace GalraLio.MyGym.Logics
{
	/// <summary>
	/// Gives the persistent logic whose state goes into the save. A logic component that keeps
	/// persistent parts of its own (not components themselves) gives them through this too.
	/// </summary>
	public interface IPersistentsProvider
	{
		IEnumerable<IPersistent> Persistents { get; }
	}
}
