namespace GalraLio.MyGym.Data.PlayerProfile
{
	/// <summary>
	/// One row of the "ResourceShop" table, keyed by resource id: what one unit costs in FitBucks.
	/// </summary>
	public class ResourceShopInfo
	{
		public int bucks;
	}
}
