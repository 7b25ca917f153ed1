// Stand-in for LitJson with type hinting (LitJson.JsonMapper, JsonOptions): public instance fields only, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    [Flags]
    public enum JsonOptions
    {
        None = 0,
        /// <summary>Type names are written and read, so a field of an abstract type comes back as its subclass.</summary>
        UseTypeHinting = 1
    }

    public static class JsonMapper
    {
        public static string ToJson(object obj, JsonOptions options = JsonOptions.None)
        {
            return JsonConvert.SerializeObject(obj, Settings(options));
        }

        public static T ToObject<T>(string json, JsonOptions options = JsonOptions.None)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings(options));
        }

        static readonly IContractResolver s_Resolver = new PublicFieldsResolver();

        static JsonSerializerSettings Settings(JsonOptions options)
        {
            return new JsonSerializerSettings
            {
                ContractResolver = s_Resolver,
                // Loop checks compare by reference: the game's proxies cast in their own Equals.
                EqualityComparer = ReferenceEqualityComparer.Instance,
                TypeNameHandling = (options & JsonOptions.UseTypeHinting) != 0 ? TypeNameHandling.Auto : TypeNameHandling.None
            };
        }

        /// <summary>Public instance fields only, as LitJson maps them; properties (Vector3.magnitude and the like) are left out.</summary>
        class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                return property;
            }
        }
    }
}
