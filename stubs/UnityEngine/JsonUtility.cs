// Stand-in for the engine's JsonUtility, handing on to Newtonsoft.Json: public and
// [SerializeField] fields only, no properties; a field of a [Serializable] class type is never
// null after FromJson, as the engine's serializer creates it even when the JSON lacks it.
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// FromJson deserializes with the fields-only resolver, then Fill creates missing instances for
    /// public fields of non-generic [Serializable] classes, down to ten levels; private
    /// [SerializeField] fields stay null, though Unity fills those too.
    /// </summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type type)
                => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)))
                    .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings);

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            var result = JsonConvert.DeserializeObject<T>(json, Settings);
            Fill(result, 0);
            return result;
        }

        static void Fill(object obj, int depth)
        {
            if (obj == null || depth > 10) return;
            foreach (var f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (t.IsClass && t != typeof(string) && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                    && t.GetConstructor(Type.EmptyTypes) != null && !t.IsGenericType)
                {
                    var v = f.GetValue(obj) ?? Activator.CreateInstance(t);
                    f.SetValue(obj, v);
                    Fill(v, depth + 1);
                }
            }
        }
    }
}
