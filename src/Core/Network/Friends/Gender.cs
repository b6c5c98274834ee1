namespace GalraLio.MyGym.Core.Network.Friends
{
	/// <summary>
	/// A player's gender as far as it is known; server data carries none (Undefined).
	/// </summary>
	public enum Gender
	{
		Undefined,
		Male,
		Female
	}
}
