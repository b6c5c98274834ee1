namespace GalraLio.MyGym.Data.IAP
{
	/// <summary>
	/// A row of the IAP_<platform> table: an in-app product and its list price in US dollars,
	/// recorded in the purchase history.
	/// </summary>
	public class IAPEntryData
	{
		public string id;
		public decimal defaultCost;
	}
}
