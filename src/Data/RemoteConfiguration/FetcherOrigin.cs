namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Names the IConfigFetcher bindings by where their values come from.
	/// </summary>
	public enum FetcherOrigin
	{
		Firebase,
		Resources
	}
}
