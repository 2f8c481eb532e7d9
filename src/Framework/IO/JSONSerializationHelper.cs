using System.Text;
using JsonFx.Json;

namespace LanleVan.Framework.IO
{
    /// <summary>
    /// Reads and writes objects as JSON through JsonFx.
    /// </summary>
    public static class JSONSerializationHelper
    {
        public static string ToJson<T>(T obj)
        {
            StringBuilder json = new StringBuilder();
            using (JsonWriter writer = new JsonWriter(json))
            {
                writer.Write(obj);
            }
            return json.ToString();
        }

        public static T Deserialize<T>(string json)
        {
            return new JsonReader(json).Deserialize<T>();
        }
    }
}
