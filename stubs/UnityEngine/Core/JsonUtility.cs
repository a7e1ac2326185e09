// Stand-in for the Unity engine (core): JsonUtility with Unity's serializer rules (fields only, [Serializable] types, no null objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                WriteObject(w, obj, 0);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => FromJson(json, typeof(T)) is object o ? (T)o : default;
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object o = Object.Create(type);
            ReadObject(Parse(json), o);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            ReadObject(Parse(json), objectToOverwrite);
        }

        static JObject Parse(string json)
        {
            JToken t;
            try { t = JToken.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            return t as JObject ?? throw new ArgumentException("JSON must represent an object type.");
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType) chain.Insert(0, t);
                fs = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsInitOnly && Object.Serialized(f) && Supported(f.FieldType, true)).ToArray();
                return fieldCache[type] = fs;
            }
        }

        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        static bool Composite(Type t) => !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

        static bool Supported(Type t, bool allowCollection)
        {
            if (Plain(t) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = Element(t);
            if (e != null) return allowCollection && Supported(e, false);
            return Composite(t);
        }

        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static void WriteObject(JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(o.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(o), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteValue((string)v ?? "");
            else if (t.IsEnum) w.WriteValue(Convert.ToInt64(v));
            else if (t.IsPrimitive) w.WriteValue(v);
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WritePropertyName("instanceID");
                w.WriteValue(v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (Element(t) is Type e)
            {
                w.WriteStartArray();
                if (v != null) foreach (object x in (IEnumerable)v) WriteValue(w, x, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Object.Create(t), depth + 1);
        }

        static void ReadObject(JObject j, object o, int depth = 0)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
                if (j.TryGetValue(f.Name, out JToken t) && t.Type != JTokenType.Null && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    try { f.SetValue(o, ReadValue(t, f.FieldType, f.GetValue(o))); }
                    catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { }
                }
                // The serializer has no null lists or objects: one the JSON lacks comes out empty.
                else if (f.GetValue(o) == null && depth < MaxDepth && !Plain(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(o, Element(f.FieldType) != null ? ReadValue(new JArray(), f.FieldType, null) : Fill(f.FieldType, depth));
        }

        static object Fill(Type type, int depth)
        {
            object target = Object.Create(type);
            ReadObject(new JObject(), target, depth + 1);
            return target;
        }

        static object ReadValue(JToken t, Type type, object existing)
        {
            if (type == typeof(string)) return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
            if (type.IsEnum) return t.Type == JTokenType.String ? Enum.Parse(type, (string)t) : Enum.ToObject(type, t.ToObject<long>());
            if (type.IsPrimitive) return t.ToObject(type);
            if (Element(type) is Type e)
            {
                var items = t is JArray a ? a.Where(x => x.Type != JTokenType.Null && !typeof(Object).IsAssignableFrom(e)).Select(x => ReadValue(x, e, null)).ToList() : new List<object>();
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object x in items) list.Add(x);
                return list;
            }
            object target = existing ?? Object.Create(type);
            if (t is JObject jo) ReadObject(jo, target);
            return target;
        }
    }
}
