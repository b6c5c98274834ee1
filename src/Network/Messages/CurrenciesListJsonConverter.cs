/*
 * Converts a list of currencies to and from a JSON array of objects with a type name and an
 * amount. When reading, it picks the concrete class from the type name and deserializes the whole
 * object into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Network.Messages
{
	public class CurrenciesListJsonConverter : JsonConverter
	{
		public CurrenciesListJsonConverter()
		{
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var list = (List<ICurrency>) value;

			writer.WriteStartArray();
			foreach (var item in list)
			{
				writer.WriteStartObject();

				writer.WritePropertyName("type");
				// Writes the enum name. Reading it back works only for names matched in ReadJson.
				serializer.Serialize(writer, item.Type.ToString());

				writer.WritePropertyName("amount");
				serializer.Serialize(writer, item.Amount);

				writer.WriteEndObject();
			}
			writer.WriteEndArray();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var result = new List<ICurrency>();

			var obj = JToken.ReadFrom(reader);

			// Walks the elements of the token read from the reader, expecting each one to be an
			// object.
			foreach (var item in obj.ToList())
			{
				// Accepts both the lower-case key written by WriteJson and a capitalised one.
				var typeName = item.Value<string>("type") ?? item.Value<string>("Type");
				switch (typeName)
				{
					case "Coins":
						result.Add(JsonConvert.DeserializeObject<Coins>(item.ToString()));
						break;
					case "Platinum":
						result.Add(JsonConvert.DeserializeObject<Platinum>(item.ToString()));
						break;
					case "FitBucks":
						result.Add(JsonConvert.DeserializeObject<FitBucks>(item.ToString()));
						break;
					default:
						// Any other or missing type name aborts the whole list read.
						throw new Exception("Bad currency type");
				}
			}

			return result;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(List<ICurrency>);
		}
	}
}
