using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.JuiceBar.Facade
{
	/// <summary>
	/// A customer (by id) was moved into the juice bar.
	/// </summary>
	public delegate void OnJuicerTransfer(int personId);

	/// <summary>
	/// A customer started drinking the juice he was served, at his place (equipment id).
	/// </summary>
	public delegate void OnJuiceConsumeStarted(int personId, int equipmentId, StorableType juiceType);

	/// <summary>
	/// A customer finished his juice at his place (equipment id).
	/// </summary>
	public delegate void OnJuiceConsumeEnded(int personId, int equipmentId);
}
