/*
 * Answers every legal query at once with false: no consent given, and a startup check that reports
 * false.
 */
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Legal
{
	public class UserLegalStub : IUserLegal
	{
		public Task<bool> TryGetConsentToProcessPersonalDataAsync()
		{
			return Task.FromResult( false );
		}

		public async Task<bool> PerformStartupCheck()
		{
			return false;
		}

		public bool HasGivenConsentToProcessPersonalData
		{
			get { return false; }
		}
	}
}
