using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraLio.MyGym.Logic.Core.Saves.Converters;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Parsers
{
	/// <summary>
	/// The save JSON is one object: "header" (save date and serialization version) and one entry per
	/// component under the name of its [SaveComponent] attribute, the keys the converters work on.
	/// </summary>
	public class SaveParser : ISaveParser
	{
		private const string HeaderKey = "header";

		/// <summary>
		/// Component types by their name in the save.
		/// </summary>
		private static readonly Dictionary<string, Type> componentTypes = typeof(IComponentSave).Assembly.GetTypes()
			.Where(type => typeof(IComponentSave).IsAssignableFrom(type) && type.GetCustomAttribute<SaveComponentAttribute>() != null)
			.ToDictionary(type => type.GetCustomAttribute<SaveComponentAttribute>().Name);

		[Inject]
		public JsonSerializerSettings JsonSerializerSettings { get; set; }

		[Inject]
		public ISaveConverter SaveConverter { get; set; }

		public string ToJson(SaveModel model)
		{
			var serializer = CreateSerializer();
			var json = new JObject
			{
				[HeaderKey] = JToken.FromObject(model.Header, serializer)
			};
			foreach (var component in model.Components)
			{
				json[component.GetType().GetCustomAttribute<SaveComponentAttribute>().Name] = JToken.FromObject(component, serializer);
			}
			return json.ToString(Formatting.None);
		}

		/// <summary>
		/// Entries that no component of this build is named after are left out of the model.
		/// </summary>
		public SaveModel FromJson(string json)
		{
			var serializer = CreateSerializer();
			var jObject = SaveConverter.ConvertToLatest(JsonConvert.DeserializeObject<JObject>(json, JsonSerializerSettings));

			var header = jObject[HeaderKey].ToObject<SerializationHeader>(serializer);
			var components = new List<IComponentSave>();
			foreach (var property in jObject.Properties())
			{
				if (property.Name != HeaderKey && componentTypes.TryGetValue(property.Name, out var type))
				{
					components.Add((IComponentSave) property.Value.ToObject(type, serializer));
				}
			}
			return new SaveModel(header, components);
		}

		/// <summary>
		/// The game's JSON settings, except that a member the save lacks keeps the value the model
		/// gives it instead of being reset to its type's default.
		/// </summary>
		private JsonSerializer CreateSerializer()
		{
			var serializer = JsonSerializer.Create(JsonSerializerSettings);
			serializer.DefaultValueHandling = DefaultValueHandling.Include;
			return serializer;
		}
	}
}
