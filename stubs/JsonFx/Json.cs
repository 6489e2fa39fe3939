// Stand-in for JsonFx (JsonFx.Json): JsonReader.Deserialize<T> and JsonWriter.Serialize hand on
// to Newtonsoft.Json, reading and writing public properties and fields as JsonFx does.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        // JsonFx leaves a member at its default when the JSON gives null for a value type, and
        // keeps strings that look like dates as they are.
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static T Deserialize<T>(string value) => JsonConvert.DeserializeObject<T>(value, Settings);
    }

    public class JsonWriter
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);
    }
}
