namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
	/// <summary>
	/// Passed on to the presenter when the storage turned out full; showWarningFirst asks for the
	/// warning before the upgrade offer.
	/// </summary>
	public delegate void StorageIsFullEvent(bool showWarningFirst);
}
