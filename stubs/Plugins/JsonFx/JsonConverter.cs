// Stand-in for the JsonFx fork (Pathfinding.Serialization.JsonFx): the attribute and converter base the app's models and converters use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>
    /// Keeps a field or property out of JsonWriter's output and JsonReader's input.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class JsonIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Reads values of the types it accepts. By default Read takes the value as a
    /// Dictionary&lt;string, object&gt; (re-entering the reader with its converters off) and hands it to ReadJson.
    /// </summary>
    public abstract class JsonConverter
    {
        protected bool convertAtDepthZero;

        public abstract bool CanConvert(Type type);

        public virtual object Read(JsonReader reader, int depth, Type type, bool typeIsHint)
        {
            var values = reader.Read(typeof(Dictionary<string, object>), false, true) as Dictionary<string, object>;
            return values == null ? null : ReadJson(type, values);
        }

        public virtual object ReadJson(Type type, Dictionary<string, object> values)
        {
            throw new NotSupportedException(GetType().Name + " does not read " + type);
        }

        public virtual Dictionary<string, object> WriteJson(Type type, object value)
        {
            throw new NotSupportedException(GetType().Name + " does not write " + type);
        }

        protected float CastFloat(object o)
        {
            return Convert.ToSingle(o, CultureInfo.InvariantCulture);
        }
    }
}
