namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	/// <summary>
	/// One part of the save, written under the name of its [SaveComponent] attribute.
	/// </summary>
	public interface IComponentSave
	{
	}
}
