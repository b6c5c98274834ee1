/*
 * Reads a feature config from JSON by its type field; only the window type produces an object, and
 * writing is unsupported.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace GalraLio.MyGym.Logic.Configs
{
  public class FeatureConfigConverter : JsonConverter
  {
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Read JSON file and deserialize into a premade variant of FeatureConfig based on its "type" parameter
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      var jsonObject = JObject.Load(reader);
      var typeValue = jsonObject["type"];

      // The whole object, values included, is lowercased before the typed parse, so a key of
      // ABtest is stored as abtest.
      var jsonObjectString = jsonObject.ToString().ToLower();
      switch (typeValue.Value<string>())
      {
        case "window":
          var window = JsonConvert.DeserializeObject<WindowFeatureConfig>(jsonObjectString);
          // A config naming no window yields null, the same as any unknown type.
          return window.Window is GalraLio.MyGym.View.UI.WindowTypes.NoWindow ? null : window;
      }

      return null;
    }

    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(FeatureConfig);
    }
  }
}
