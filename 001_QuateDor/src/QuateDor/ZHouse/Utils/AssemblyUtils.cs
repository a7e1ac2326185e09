using System;
using System.Collections.Generic;

namespace QuateDor.ZHouse.Utils
{
    /// <summary>
    /// Finds the app's model and controller classes by name (full name, or class name in any
    /// namespace) and makes them; an unknown or abstract name gives null.
    /// </summary>
    public class AssemblyUtils
    {
        public static readonly AssemblyUtils Models = new AssemblyUtils();
        public static readonly AssemblyUtils Ctrls = Models;

        private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public Type GetType(string name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                var assembly = typeof(AssemblyUtils).Assembly;
                type = assembly.GetType(name) ?? Array.Find(assembly.GetTypes(), t => t.Name == name);
                types[name] = type;
            }
            return type;
        }

        public object CreateInstance(string name)
        {
            var type = GetType(name);
            return type == null || type.IsAbstract ? null : Activator.CreateInstance(type, true);
        }
    }
}
