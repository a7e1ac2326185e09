// Stand-in for the Unity engine (core): Object with fake null, Destroy at the frame's end and Instantiate that copies a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        readonly int id = ++nextId;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return !la && !lb || la && lb && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// The flag is ignored here, so an asset is destroyed like any other object. Unity refuses
        /// to destroy an asset unless allowDestroyingAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);
        /// <summary>
        /// Does nothing in this stub, whereas Unity moves the object's root into a scene that is
        /// kept when other scenes load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c && c.gameObject != null) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.ComponentList.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static Object Instantiate(Object original) => Clone(original, null, null, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, null, default);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Clone(original, parent, null, default, worldPositionStays);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, null, default, worldPositionStays);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, position, rotation);

        static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion rot, bool worldPositionStays = false)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Create(original.GetType());
                var plain = new Dictionary<Object, Object> { [original] = copy };
                CopyFields(original, copy, plain);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = src.CopyTree(null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            Transform t = root.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (pos != null) { t.position = pos.Value; t.rotation = rot; }
            root.Register();
            if (root.activeInHierarchy) root.ActivateTree();
            return map[original];
        }

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Engine classes keep all their fields; the app's classes copy what Unity serializes.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !engine && !Serialized(f)) continue;
                    object v = CopyValue(f.GetValue(from), f.FieldType, map, out bool ok);
                    if (ok) f.SetValue(to, v);
                }
            }
        }

        internal static bool Serialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (v == null || v is string || type.IsPrimitive || type.IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Events.UnityEventBase ev)
            {
                // The copy's persistent calls go to the copies of their targets (and of the objects a call captured).
                var n = (Events.UnityEventBase)Create(v.GetType());
                foreach (Delegate d in ev.persistent)
                {
                    object target = d.Target is Object t ? map.TryGetValue(t, out Object tm) ? tm : t : d.Target;
                    if (target != null && !(target is Object))
                    {
                        target = Create(d.Target.GetType());
                        foreach (FieldInfo f in target.GetType().GetFields(Fields))
                            f.SetValue(target, f.GetValue(d.Target) is Object fo && map.TryGetValue(fo, out Object fm) ? fm : f.GetValue(d.Target));
                    }
                    n.persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                }
                return n;
            }
            if (v is Array a)
            {
                Type et = a.GetType().GetElementType();
                Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length && ok; i++) n.SetValue(CopyValue(a.GetValue(i), et, map, out ok), i);
                return n;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                IList n = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) if (ok) n.Add(CopyValue(e, et, map, out ok));
                return n;
            }
            if (vt.IsValueType) return v;
            if (!vt.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(vt)) { ok = false; return null; }
            object copy = Create(vt);
            for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && Serialized(f))
                    {
                        object fv = CopyValue(f.GetValue(v), f.FieldType, map, out bool fok);
                        if (fok) f.SetValue(copy, fv);
                    }
            return copy;
        }
    }
}
