namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Fills one config property of a container.
	/// </summary>
	public interface IConfigPropertyFiller
	{
		/// <summary>
		/// False when no value could be applied; the property then keeps what it had.
		/// </summary>
		bool Fill(object container);
	}
}
