// Stand-in for UnityEngine's JsonUtility (Unity engine): Unity's rules (public and [SerializeField] fields, no
// properties, nested [Serializable] types, lists and arrays; null strings, lists and serializable classes written
// as empty values) on top of Newtonsoft.Json through a contract resolver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Serializes through Newtonsoft.Json with a contract resolver that lists fields from
    /// EngineSerialization.Fields instead of properties and skips any field whose type Writable
    /// rejects. A FieldValueProvider replaces a null with the empty value from DefaultFor on both
    /// read and write, unless the field type contains itself. Newtonsoft's JsonException is
    /// rethrown as ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
            {
                JsonSerializer.Create(s_Settings).Serialize(writer, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            try
            {
                return JsonConvert.DeserializeObject(json, type, s_Settings) ?? EngineSerialization.CreateInstance(type);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private readonly Dictionary<Type, bool> m_Recursive = new Dictionary<Type, bool>();

            public UnityContractResolver()
            {
                IgnoreSerializableAttribute = true;
                IgnoreSerializableInterface = true;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => EngineSerialization.CreateInstance(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var result = new List<JsonProperty>();
                var names = new HashSet<string>();
                foreach (FieldInfo f in EngineSerialization.Fields(type))
                {
                    if (!Writable(f.FieldType) || !names.Add(f.Name))
                    {
                        continue;
                    }
                    JsonProperty p = CreateProperty(f, MemberSerialization.Fields);
                    p.PropertyName = f.Name;
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    p.ValueProvider = new FieldValueProvider(f, !EngineSerialization.IsStubType(f.DeclaringType) && !IsRecursive(f.FieldType));
                    result.Add(p);
                }
                return result;
            }

            // Object references, dictionaries and shared helper objects are not written (Unity writes no data for them).
            private static bool Writable(Type t)
            {
                Type e = EngineSerialization.ElementType(t);
                if (e != null)
                {
                    return EngineSerialization.ElementType(e) == null && Writable(e);
                }
                if (typeof(Object).IsAssignableFrom(t))
                {
                    return false;
                }
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || EngineSerialization.IsSerializableCustom(t);
            }

            // A class that (through its fields) contains itself gets no empty instance in place of null.
            private bool IsRecursive(Type t)
            {
                Type start = EngineSerialization.ElementType(t) ?? t;
                if (m_Recursive.TryGetValue(start, out bool r))
                {
                    return r;
                }
                var seen = new HashSet<Type>();
                var stack = new Stack<Type>();
                stack.Push(start);
                while (stack.Count > 0 && !r)
                {
                    foreach (FieldInfo f in EngineSerialization.Fields(stack.Pop()))
                    {
                        Type ft = EngineSerialization.ElementType(f.FieldType) ?? f.FieldType;
                        if (ft == start)
                        {
                            r = true;
                        }
                        else if (!ft.IsPrimitive && ft != typeof(string) && !ft.IsEnum && seen.Add(ft))
                        {
                            stack.Push(ft);
                        }
                    }
                }
                m_Recursive[start] = r;
                return r;
            }
        }

        private sealed class FieldValueProvider : IValueProvider
        {
            private readonly FieldInfo m_Field;
            private readonly bool m_FillNull;

            public FieldValueProvider(FieldInfo field, bool fillNull)
            {
                m_Field = field;
                m_FillNull = fillNull;
            }

            public object GetValue(object target)
            {
                object v = m_Field.GetValue(target);
                return v == null && m_FillNull ? EngineSerialization.DefaultFor(m_Field.FieldType, 0) : v;
            }

            public void SetValue(object target, object value)
            {
                if (value == null && m_FillNull)
                {
                    value = EngineSerialization.DefaultFor(m_Field.FieldType, 0);
                }
                m_Field.SetValue(target, value);
            }
        }
    }
}
