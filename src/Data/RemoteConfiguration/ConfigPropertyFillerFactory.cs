using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using GalraLio.MyGym.Logic.Configs;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Makes the filler of a property marked with ConfigProperty (a CSV table read by Parser) or
	/// ConfigJsonProperty (JSON). The value is applied through ConfigApplier, so a remote value that
	/// cannot be read gives way to the shipped one.
	/// A table fills an array with one element per row, or a dictionary whose values are the rows
	/// and whose keys are parsed from the same rows: a plain key type (int, string, enum...) is the
	/// row's first column, a key class is filled from the row's columns by name, as a row is.
	/// </summary>
	public class ConfigPropertyFillerFactory
	{
		private static readonly MethodInfo ParseMethod = typeof(IConfigParser).GetMethod(nameof(IConfigParser.ParseStringToObjects));

		// FeatureConfig is abstract: its converter picks the concrete config by its "type". The
		// other abstract members (a special offer's conditions) name their type in "$type", as the
		// app's own JSON settings read them.
		private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			Converters = { new FeatureConfigConverter() },
			TypeNameHandling = TypeNameHandling.Auto
		};

		public BackedUpConfigApplier ConfigApplier { get; set; }

		public IConfigParser Parser { get; set; }

		/// <summary>
		/// Null when the property is not marked as a config.
		/// </summary>
		public IConfigPropertyFiller Create(PropertyInfo property)
		{
			var attribute = property.GetCustomAttribute<ConfigPropertyAttribute>();
			if (attribute == null)
			{
				return null;
			}

			string key = attribute.Key ?? property.Name;
			var jsonAttribute = attribute as ConfigJsonPropertyAttribute;
			if (jsonAttribute == null)
			{
				return new SingleValueFiller(ConfigApplier, property, key, text => ReadTable(text, property.PropertyType));
			}

			if (jsonAttribute.IsMultiConfig)
			{
				return new MultiValueFiller(ConfigApplier, property, key);
			}

			return new SingleValueFiller(ConfigApplier, property, key,
				text => JsonConvert.DeserializeObject(text, property.PropertyType, JsonSettings));
		}

		private object ReadTable(string text, Type type)
		{
			if (type == typeof(string))
			{
				return text;
			}

			if (type.IsArray)
			{
				return Parse(type.GetElementType(), text);
			}

			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Type[] arguments = type.GetGenericArguments();
				Array keys = Parse(arguments[0], text);
				Array values = Parse(arguments[1], text);
				var dictionary = (IDictionary) Activator.CreateInstance(type);
				for (int i = 0; i < values.Length; i++)
				{
					dictionary[keys.GetValue(i)] = values.GetValue(i);
				}

				return dictionary;
			}

			throw new NotSupportedException(string.Format("A config table cannot fill a {0}.", type));
		}

		private Array Parse(Type rowType, string text)
		{
			try
			{
				return (Array) ParseMethod.MakeGenericMethod(rowType).Invoke(Parser, new object[] {text});
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
		}

		private class SingleValueFiller : IConfigPropertyFiller
		{
			private readonly BackedUpConfigApplier applier;
			private readonly PropertyInfo property;
			private readonly string key;
			private readonly Func<string, object> read;

			public SingleValueFiller(BackedUpConfigApplier applier, PropertyInfo property, string key, Func<string, object> read)
			{
				this.applier = applier;
				this.property = property;
				this.key = key;
				this.read = read;
			}

			public bool Fill(object container)
			{
				if (applier.Apply(key, text => property.SetValue(container, read(text))))
				{
					return true;
				}

				Debug.LogWarningFormat("Config '{0}' has no value for {1}.{2}.", key, property.DeclaringType.Name, property.Name);
				return false;
			}
		}

		/// <summary>
		/// Fills an array with one element per key that starts with the key; an element that
		/// cannot be read stays null.
		/// </summary>
		private class MultiValueFiller : IConfigPropertyFiller
		{
			private readonly BackedUpConfigApplier applier;
			private readonly PropertyInfo property;
			private readonly string keyPrefix;

			public MultiValueFiller(BackedUpConfigApplier applier, PropertyInfo property, string keyPrefix)
			{
				this.applier = applier;
				this.property = property;
				this.keyPrefix = keyPrefix;
			}

			public bool Fill(object container)
			{
				Type elementType = property.PropertyType.GetElementType();
				bool applied = applier.ApplyMulti(keyPrefix, texts =>
				{
					Array elements = Array.CreateInstance(elementType, texts.Length);
					for (int i = 0; i < texts.Length; i++)
					{
						try
						{
							elements.SetValue(JsonConvert.DeserializeObject(texts[i], elementType, JsonSettings), i);
						}
						catch (Exception e)
						{
							Debug.LogErrorFormat("Entry {0} of multi-config '{1}' could not be read: {2}", i, keyPrefix, e.Message);
						}
					}

					property.SetValue(container, elements);
				});

				if (!applied)
				{
					Debug.LogWarningFormat("Multi-config '{0}' has no values for {1}.{2}.", keyPrefix, property.DeclaringType.Name, property.Name);
				}

				return applied;
			}
		}
	}
}
