// Stand-in for the JsonFx fork (Pathfinding.Serialization.JsonFx): reads JSON text into typed objects, tokenized by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using NJ = Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReaderSettings
    {
        readonly List<JsonConverter> converters = new List<JsonConverter>();

        public void AddTypeConverter(JsonConverter converter)
        {
            converters.Add(converter);
        }

        internal JsonConverter GetConverter(Type type)
        {
            return converters.Find(c => c.CanConvert(type));
        }
    }

    /// <summary>
    /// Reads one value after another from the text. Objects fill the members JsonWriter writes;
    /// values read as object give Dictionary&lt;string, object&gt; for objects, object[] for arrays,
    /// int (long when too big) for whole numbers and float for the others.
    /// </summary>
    public class JsonReader
    {
        readonly NJ.JsonTextReader json;
        readonly JsonReaderSettings settings;
        int depth;
        bool atValue;

        public JsonReader(string input, JsonReaderSettings settings)
        {
            json = new NJ.JsonTextReader(new StringReader(input)) { DateParseHandling = NJ.DateParseHandling.None, FloatParseHandling = NJ.FloatParseHandling.Double };
            this.settings = settings;
        }

        public object Deserialize(Type type)
        {
            return Read(type, false, false);
        }

        /// <summary>
        /// Reads the next value as type. A converter for the type reads it instead, unless
        /// ignoreConverter is set, as a converter does when it reads the value itself.
        /// </summary>
        public object Read(Type type, bool typeIsHint, bool ignoreConverter)
        {
            var converter = ignoreConverter ? null : settings.GetConverter(type);
            if (converter != null)
            {
                return converter.Read(this, depth, type, typeIsHint);
            }
            if (!atValue && !json.Read())
            {
                throw new EndOfStreamException("JSON text ended before a value");
            }
            atValue = false;
            var nullable = Nullable.GetUnderlyingType(type);
            switch (json.TokenType)
            {
                case NJ.JsonToken.Null:
                    return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
                case NJ.JsonToken.StartObject:
                    return ReadObject(type);
                case NJ.JsonToken.StartArray:
                    return ReadArray(type);
            }
            var value = json.Value;
            type = nullable ?? type;
            if (type == typeof(object))
            {
                return value is long l ? (l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l) : value is double d ? (float)d : value;
            }
            if (type.IsEnum)
            {
                return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        object ReadObject(Type type)
        {
            depth++;
            object result;
            if (type == typeof(object) || typeof(IDictionary).IsAssignableFrom(type))
            {
                var dictionary = type == typeof(object) ? new Dictionary<string, object>() : (IDictionary)Activator.CreateInstance(type);
                var valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
                while (json.Read() && json.TokenType == NJ.JsonToken.PropertyName)
                {
                    var key = (string)json.Value;
                    dictionary[key] = Read(valueType, false, false);
                }
                result = dictionary;
            }
            else
            {
                result = Activator.CreateInstance(type, true);
                var members = JsonWriter.Members(type);
                while (json.Read() && json.TokenType == NJ.JsonToken.PropertyName)
                {
                    if (!members.TryGetValue((string)json.Value, out var member))
                    {
                        json.Skip();
                    }
                    else if (member is FieldInfo f)
                    {
                        f.SetValue(result, Read(f.FieldType, false, false));
                    }
                    else
                    {
                        var p = (PropertyInfo)member;
                        p.SetValue(result, Read(p.PropertyType, false, false), null);
                    }
                }
            }
            depth--;
            return result;
        }

        object ReadArray(Type type)
        {
            depth++;
            var itemType = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            while (json.Read() && json.TokenType != NJ.JsonToken.EndArray)
            {
                atValue = true;
                list.Add(Read(itemType, false, false));
            }
            depth--;
            if (!type.IsArray && type != typeof(object))
            {
                return list;
            }
            var array = Array.CreateInstance(itemType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
    }
}
