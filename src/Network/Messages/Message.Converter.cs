/*
 * Json.NET converter that reads a Message by its "type" key: the object is loaded whole, then its
 * text is deserialized again as the matching concrete message class. Writing is not supported, and
 * unknown type names throw.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalraLio.MyGym.Addons.Xmas.Network;

namespace GalraLio.MyGym.Network.Messages
{
	public class MessageJsonConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotImplementedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var jo = JObject.Load(reader);
			var typeToken = jo["type"];
			// The full text, type key included, goes to the concrete class, so it sees every
			// original property.
			var jsonString = jo.ToString();
			var type = typeToken.Value<string>();
			switch (type)
			{
				case "EquipmentBroken":
					return JsonConvert.DeserializeObject<EquipmentBrokenMessage>(jsonString);
				case "EquipmentFixed":
					return JsonConvert.DeserializeObject<EquipmentFixedMessage>(jsonString);
				case "ChristmasGift":
                    return JsonConvert.DeserializeObject<ChristmasGiftMessage>(jsonString);
                case "NewsMessage":
                    return JsonConvert.DeserializeObject<NewsMessage>(jsonString);
            }
			throw new Exception("Bad message type");
		}

		/// <summary>
		/// Matches only Message itself, so deserializing into a concrete subclass never routes back
		/// through this converter.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof (Message);
		}
	}
}
