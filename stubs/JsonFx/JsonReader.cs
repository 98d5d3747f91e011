// Stand-in for JsonFx 1.x's JsonReader: hands on to System.Text.Json, public fields included.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonSerializer.Deserialize<T>(value, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
