// Stand-in for MiniJSON (MiniJSON.Json): Dictionary<string,object>, List<object>, long, double, string, bool and null, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Null for null or malformed text, as MiniJSON.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike MiniJSON, which writes a value of an unrecognised type as its ToString text,
        /// System.Text.Json here writes that object's public properties.
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
