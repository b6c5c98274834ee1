using System;
using System.Collections.Generic;
using System.Reflection;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Fills every config property of a container (DataTables, Constraints...), then runs the
	/// post-processors of the properties that were filled, once the whole container is filled.
	/// </summary>
	public class ConfigTypeFiller
	{
		public ConfigPropertyFillerFactory FillerFactory { get; set; }

		public PostProcessorsFactory PostProcessorsFactory { get; set; }

		public void Fill(object container)
		{
			var postProcessing = new List<KeyValuePair<PropertyInfo, Type>>();
			foreach (PropertyInfo property in container.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				IConfigPropertyFiller filler = FillerFactory.Create(property);
				if (filler == null || !filler.Fill(container))
				{
					continue;
				}

				var jsonAttribute = property.GetCustomAttribute<ConfigJsonPropertyAttribute>();
				if (jsonAttribute != null && jsonAttribute.PostProcessor != null)
				{
					postProcessing.Add(new KeyValuePair<PropertyInfo, Type>(property, jsonAttribute.PostProcessor));
				}
			}

			foreach (KeyValuePair<PropertyInfo, Type> pair in postProcessing)
			{
				PostProcessorsFactory.Create(pair.Value).Process(container, pair.Key);
			}
		}
	}
}
