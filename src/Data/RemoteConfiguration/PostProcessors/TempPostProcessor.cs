using System.Reflection;

namespace GalraLio.MyGym.Data.RemoteConfiguration.PostProcessors
{
	/// <summary>
	/// Hung on the balance key of DataTables: once the tables are filled it cross-links them
	/// through DataTables.PostProcess.
	/// </summary>
	public class TempPostProcessor : IConfigPostProcessor
	{
		public void Process(object container, PropertyInfo pi)
		{
			((DataTables) container).PostProcess();
		}
	}
}
