// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, ScriptableObject): assets read from the Resources/ folder beside the game; a .txt is a TextAsset, a .asset is a ScriptableObject as JSON naming its class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object found = null;
            // Only .txt and .asset files are looked for here. Unity's Resources.Load also loads
            // other text files, such as .json, .bytes or .csv, as TextAssets, and reads .asset
            // files as YAML rather than as JSON naming a class.
            if (File.Exists(basePath + ".txt")) found = new TextAsset(File.ReadAllText(basePath + ".txt"));
            else if (File.Exists(basePath + ".asset")) found = LoadAsset(File.ReadAllText(basePath + ".asset"));
            if (found == null || !systemTypeInstance.IsInstanceOfType(found)) return null;
            found.name = Path.GetFileName(path);
            return found;
        }

        static ScriptableObject LoadAsset(string json)
        {
            var typeName = (string)Newtonsoft.Json.Linq.JObject.Parse(json)["type"];
            var type = EngineHost.Assemblies().Select(a => a.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName))
                .FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            if (type == null) { Debug.LogError("Resources: no ScriptableObject class named " + typeName); return null; }
            var asset = ScriptableObject.CreateInstance(type);
            JsonConvert.PopulateObject(json, asset, new JsonSerializerSettings { ContractResolver = new UnityFields() });
            return asset;
        }

        // Reads what Unity serialises: public fields and [SerializeField] private ones.
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        /// <summary>Every live object of that type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineHost.FindAll(typeof(T), true).Cast<T>().ToArray(); }
    }
}
