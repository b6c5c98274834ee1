using System.Threading.Tasks;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	public interface IConfigFetcher
	{
		/// <summary>
		/// Starts the fetch on the first call; later calls return the same task. True when values
		/// were fetched.
		/// </summary>
		Task<bool> Fetch();

		/// <summary>
		/// Makes the fetched values the ones read; false when nothing was fetched.
		/// </summary>
		bool Activate();
	}
}
