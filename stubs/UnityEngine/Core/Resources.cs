// Stand-in for UnityEngine: Resources.Load (registered assets, or ScriptableObjects from JSON files of their serialized fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new ReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        });

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/');
            if (Engine.resources.TryGetValue(path, out Object asset) || loaded.TryGetValue(path, out asset))
            {
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            // When neither cache has the path, this stub reads path plus ".json" under
            // Engine.ResourcesPath. A file that fails to parse or to fill is logged as an error
            // and gives null.
            string file = Path.Combine(Engine.ResourcesPath, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            try
            {
                asset = FromJson(JObject.Parse(File.ReadAllText(file)), systemTypeInstance, Path.GetFileName(path));
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\"): " + e.Message);
                return null;
            }
            if (asset != null)
            {
                loaded[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Unload()
        {
            loaded.Clear();
        }

        // The requested type, or the class named by the JSON's top-level "type" when that is not a concrete ScriptableObject.
        static Object FromJson(JObject json, Type requested, string name)
        {
            Type type = requested;
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                string typeName = (string)json["type"];
                type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(TypesOf)
                    .FirstOrDefault(t => typeof(ScriptableObject).IsAssignableFrom(t) && (t.FullName == typeName || t.Name == typeName));
                if (type == null)
                {
                    Debug.LogError("Resources: no ScriptableObject class named '" + typeName + "' for " + name);
                    return null;
                }
            }
            ScriptableObject so = (ScriptableObject)Engine.NewInstance(type);
            so.name = name;
            using (JsonReader reader = json.CreateReader())
            {
                serializer.Populate(reader, so);
            }
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }

        static Type[] TypesOf(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        // What a reference field names by path when nothing is registered there: a blank object of the field's type.
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            Object blank;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                blank = Engine.NewPrefab(name);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Engine.NewPrefab(name);
                blank = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            }
            else
            {
                blank = (Object)Engine.NewInstance(type);
                blank.name = name;
            }
            loaded[path] = blank;
            return blank;
        }

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        // A UnityEngine.Object field given as a string path.
        sealed class ReferenceConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken token = JToken.Load(reader);
                if (token.Type != JTokenType.String)
                {
                    return null;
                }
                string path = (string)token;
                // A path that loads nothing still fills the field with a blank object of the
                // field's type, so such a field here is never null. In Unity, a reference to a
                // missing asset reads as null.
                return Load(path, objectType) ?? Placeholder(path, objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
            {
                throw new NotSupportedException();
            }
        }
    }
}
