namespace GalraLio.MyGym.Core.Analytics
{
	/// <summary>
	/// Raised by the analytics manager for every currency or resource spent.
	/// </summary>
	public delegate void SpendMoneyEvent(string currency, int amount, MoneyInfo info);

	/// <summary>
	/// Raised by the analytics manager for every currency or resource gained.
	/// </summary>
	public delegate void AddMoneyEvent(string currency, int amount, MoneyInfo info, bool isInApp);
}
