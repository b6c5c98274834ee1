namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Who disabled saving. Saves are written only while no context keeps them disabled.
	/// </summary>
	public enum SaveBlockingContext
	{
		/// <summary>From the scene load until the loaded game has started (TryUnblockSaves).</summary>
		Initial,
		Tutorial,
		TrainerSequence,
		/// <summary>While the gym is about to be reloaded from another save.</summary>
		Reloading
	}
}
