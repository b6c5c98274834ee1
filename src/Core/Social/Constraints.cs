using GalraLio.MyGym.Data.RemoteConfiguration;

namespace GalraLio.MyGym.Core.Social
{
	/// <summary>
	/// Limits of the social features, filled from the remote config at startup.
	/// </summary>
	public class Constraints
	{
		/// <summary>
		/// How many players one may follow.
		/// </summary>
		[ConfigJsonProperty(Key = "FollowersLimit")]
		public int FollowersLimit { get; set; }
	}
}
