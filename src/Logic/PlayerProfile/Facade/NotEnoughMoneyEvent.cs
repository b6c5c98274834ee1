using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
	/// <summary>
	/// Raised when a price can not be paid; useFitbucks tells whether converting into FitBucks was
	/// allowed for it.
	/// </summary>
	public delegate void NotEnoughMoneyEvent(ItemPrice price, bool useFitbucks);
}
