using System.Reflection;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Runs after ConfigTypeFiller has filled a container; pi is the property whose attribute named
	/// the post-processor.
	/// </summary>
	public interface IConfigPostProcessor
	{
		void Process(object container, PropertyInfo pi);
	}
}
