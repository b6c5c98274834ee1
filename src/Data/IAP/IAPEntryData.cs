namespace GalraLio.MyGym.Data.IAP
{
	/// <summary>
	/// A row of the IAP_<platform> table, keyed by product id: the in-app product's list price in US
	/// dollars, recorded in the purchase history.
	/// </summary>
	public class IAPEntryData
	{
		public decimal defaultCost;
	}
}
