using System;
using System.Linq;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Configs
{
    /// <summary>
    /// Reads a window type from its class name in any case (feature configs arrive lowercased). A
    /// name that no window type has is logged and read as NoWindow, which FeatureConfigConverter
    /// drops, instead of failing the whole config.
    /// </summary>
    public class WindowTypeErrorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(WindowType).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.GetType().Name);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var name = (string) reader.Value;
            var type = typeof(WindowType).Assembly.GetTypes().FirstOrDefault(candidate =>
                typeof(WindowType).IsAssignableFrom(candidate) && !candidate.IsAbstract &&
                string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase));

            if (type == null)
            {
                Debug.LogError($"Unknown window type '{name}' in config");
                return new NoWindow();
            }

            return (WindowType) Activator.CreateInstance(type);
        }
    }
}
