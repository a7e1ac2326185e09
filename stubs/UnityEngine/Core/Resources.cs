// Stand-in for the Unity engine (core): Resources; nothing ships on disk, so Load gives blank placeholders (a placeholder prefab for GameObjects).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = (systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance).FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object o) && o) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Unlike Unity, which gives null where no asset lies at the path, this stub makes a
            // named placeholder of the asked type.
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
                o = GameObject.Placeholder(name);
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
                o = GameObject.Placeholder(name).GetComponent(systemTypeInstance);
            else
                o = MakeAsset(systemTypeInstance, name);
            if (o != null) loaded[key] = o;
            return o;
        }

        internal static Object MakeAsset(Type type, string name)
        {
            if (type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            try
            {
                var o = (Object)Object.Create(type);
                o.name = name;
                return o;
            }
            catch (Exception) { return null; }
        }

        // A new start loads its assets anew.
        internal static void Clear() => loaded.Clear();

        /// <summary>
        /// Always empty here, unlike Unity, which gives the assets found under the path.
        /// </summary>
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] LoadAll(string path, Type systemTypeInstance) => new Object[0];
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
}
