// Stands in for NiceJson (namespace NiceJson): JSON text parsed into nodes, read by key and converted
// to int or string. The parsing is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NiceJson
{
    public class JsonNode
    {
        internal readonly JToken token;

        internal JsonNode(JToken token)
        {
            this.token = token;
        }

        public static JsonNode ParseJsonString(string jsonString)
        {
            return Wrap(JToken.Parse(jsonString));
        }

        public static explicit operator int(JsonNode node)
        {
            return (int)node.token;
        }

        public static explicit operator string(JsonNode node)
        {
            return node == null || node.token.Type == JTokenType.Null ? null : (string)node.token;
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }

        internal static JsonNode Wrap(JToken token)
        {
            var obj = token as JObject;
            return obj != null ? new JsonObject(obj) : new JsonNode(token);
        }
    }

    public class JsonObject : JsonNode
    {
        internal JsonObject(JObject obj) : base(obj)
        {
        }

        /// <summary>The value under the key; a missing key throws, as a dictionary does.</summary>
        public JsonNode this[string key]
        {
            get
            {
                JToken value;
                if (!((JObject)token).TryGetValue(key, out value))
                {
                    throw new KeyNotFoundException("NiceJson: no key '" + key + "'.");
                }

                return Wrap(value);
            }
        }
    }
}
