// Stand-in for the JsonFx fork (Pathfinding.Serialization.JsonFx): writes an object graph as JSON text through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using NJ = Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>
    /// Writes public instance fields and public properties that have a getter and a setter, except
    /// [JsonIgnore] ones; enums as numbers, dictionaries as objects, other collections as arrays.
    /// </summary>
    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new NJ.JsonTextWriter(text))
            {
                Write(writer, value);
            }
            return text.ToString();
        }

        internal static Dictionary<string, MemberInfo> Members(Type type)
        {
            var members = new Dictionary<string, MemberInfo>();
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!f.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    members[f.Name] = f;
                }
            }
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    members[p.Name] = p;
                }
            }
            return members;
        }

        static void Write(NJ.JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is Enum)
            {
                // JsonFx writes an enum as its name (a flags value as its names joined by commas),
                // so this stub's text differs there; its own JsonReader reads either form back.
                writer.WriteValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value is string || value is decimal || value.GetType().IsPrimitive)
            {
                writer.WriteValue(value);
            }
            else if (value is IDictionary dictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable list)
            {
                writer.WriteStartArray();
                foreach (var item in list)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else
            {
                // Values that JsonFx writes as strings, such as DateTime or Guid, fall through to
                // here and come out as objects of their settable public members, which for those
                // two is {}.
                writer.WriteStartObject();
                foreach (var member in Members(value.GetType()))
                {
                    writer.WritePropertyName(member.Key);
                    Write(writer, member.Value is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)member.Value).GetValue(value, null));
                }
                writer.WriteEndObject();
            }
        }
    }
}
