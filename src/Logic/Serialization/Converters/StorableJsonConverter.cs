using System;
using GalraLio.MyGym.Logic.Storables;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Logic.Serialization.Converters
{
    /// <summary>
    /// Writes a storable type as its id and reads it back through the storables factory, as
    /// StorableTypeConverter does for dictionary keys: an unknown id reads as Storable.Unknown.
    /// </summary>
    public class StorableJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(StorableType).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((StorableType) value).Id);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return ((string) reader.Value).AsStorableType();
        }
    }
}
