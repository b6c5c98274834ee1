using System;
using System.Collections.Generic;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Makes the post-processors named by ConfigJsonProperty attributes, one instance per type.
	/// </summary>
	public class PostProcessorsFactory
	{
		private readonly Dictionary<Type, IConfigPostProcessor> processors = new Dictionary<Type, IConfigPostProcessor>();

		public IConfigPostProcessor Create(Type type)
		{
			IConfigPostProcessor processor;
			if (!processors.TryGetValue(type, out processor))
			{
				// Post-processors may be private nested classes of the config they process.
				processor = (IConfigPostProcessor) Activator.CreateInstance(type, true);
				processors.Add(type, processor);
			}

			return processor;
		}
	}
}
