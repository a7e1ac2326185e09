// Stand-in for the Unity engine (core): GameObject with components, active state, name/tag lookup and placeholder prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        const int MaxPlaceholderDepth = 4;

        internal readonly List<Component> ComponentList = new List<Component>();
        internal bool registered;
        internal int placeholder = -1;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Register();
            if (components != null) foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
        }

        internal static GameObject Placeholder(string name, int depth = 0) => new GameObject(name, true) { placeholder = depth };

        internal static IEnumerable<GameObject> Live() => scene.ToArray();
        internal static void Clear() { foreach (GameObject g in scene.ToArray()) if (g.transform.parent == null) DestroyNow(g); scene.Clear(); }

        public Transform transform => (Transform)ComponentList[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) ActiveChanged(!was);
        }

        internal void ActiveChanged(bool nowActive)
        {
            if (!registered) return;
            if (nowActive) ActivateTree(); else DeactivateTree();
        }

        internal void Register()
        {
            if (registered || destroyed) return;
            registered = true;
            scene.Add(this);
            foreach (Transform c in transform.children) c.gameObject.Register();
        }

        internal void ActivateTree()
        {
            if (!registered || destroyed || !activeInHierarchy) return;
            foreach (Component c in ComponentList.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && activeInHierarchy) mb.Activate();
            foreach (Transform c in transform.children.ToArray()) c.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Component c in ComponentList.ToArray())
                if (c is MonoBehaviour mb) { mb.Deactivate(); mb.StopAllCoroutines(); }
            foreach (Transform c in transform.children.ToArray()) c.gameObject.DeactivateTree();
        }

        internal void DestroyHierarchy()
        {
            var all = new List<GameObject>();
            Collect(all);
            DeactivateTree();
            foreach (GameObject g in all)
                foreach (Component c in g.ComponentList.ToArray())
                    if (c is MonoBehaviour mb) mb.Destroyed();
            transform.Detach();
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.ComponentList) c.destroyed = true;
                g.registered = false;
            }
            scene.RemoveAll(g => g.destroyed);
        }

        void Collect(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform c in transform.children) c.gameObject.Collect(into);
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            ComponentList.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, false);

        internal Component AddComponent(Type type, bool fill)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) ((Transform)Create(type)).ReplaceOn(this);
                return transform;
            }
            if (type.IsAbstract) { Debug.LogError("AddComponent asking for abstract " + type.Name); return null; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && FindComponent(t) == null) AddComponent(t);
            var c = (Component)Create(type);
            Attach(c);
            if (fill) FillPlaceholders(c);
            // One a placeholder makes stands for the prefab's, which woke when it was made.
            if (c is MonoBehaviour mb && registered && (activeInHierarchy || fill)) mb.Activate();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) { mb.Deactivate(); mb.Destroyed(); }
            ComponentList.Remove(c);
            c.destroyed = true;
        }

        static bool CanMake(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
            && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        void FillPlaceholders(Component c)
        {
            if (placeholder >= MaxPlaceholderDepth) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.IsInitOnly || f.GetValue(c) != null && !(f.GetValue(c) is Object o && !o)) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                if (!typeof(Object).IsAssignableFrom(t)) continue;
                Object v = null;
                if (t == typeof(GameObject)) v = MakeChild(f.Name);
                else if (typeof(Component).IsAssignableFrom(t)) { if (CanMake(t)) v = MakeChild(f.Name).AddComponent(t, true); }
                else v = Resources.MakeAsset(t, f.Name);
                if (v != null) f.SetValue(c, v);
            }
        }

        internal GameObject MakeChild(string childName)
        {
            var g = Placeholder(childName, placeholder + 1);
            g.transform.SetParent(transform, false);
            if (registered) { g.Register(); g.ActivateTree(); }
            return g;
        }

        Component FindComponent(Type type)
        {
            foreach (Component c in ComponentList) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        Component FindOrMake(Type type) => FindComponent(type) ?? (placeholder >= 0 && CanMake(type) ? AddComponent(type, true) : null);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// On a placeholder object, a missing component of a type that CanMake accepts is added and
        /// returned, with its unset public fields filled by further placeholders. Unity's
        /// GetComponent returns null when the component is absent.
        /// </summary>
        public Component GetComponent(Type type) => FindOrMake(type);
        public Component GetComponent(string type) => TypeNamed(type) is Type t ? GetComponent(t) : null;

        public T[] GetComponents<T>() => ComponentList.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            InChildren(type, includeInactive, list, true);
            // The same applies here: on a placeholder, a search that finds nothing adds the
            // component to this object, where Unity returns null.
            return list.Count > 0 ? list[0] : placeholder >= 0 && CanMake(type) ? AddComponent(type, true) : null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            InChildren(type, includeInactive, list, false);
            return list.ToArray();
        }

        void InChildren(Type type, bool includeInactive, List<Component> list, bool first)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in ComponentList)
                if (type.IsInstanceOfType(c)) { list.Add(c); if (first) return; }
            foreach (Transform t in transform.children)
            {
                t.gameObject.InChildren(type, includeInactive, list, first);
                if (first && list.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.FindComponent(type) is Component c) return c;
            return null;
        }
        /// <summary>
        /// Components on inactive objects are included here, while Unity's GetComponentsInParent
        /// leaves them out unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal static Type TypeNamed(string name)
        {
            lock (typesByName)
            {
                if (typesByName.TryGetValue(name, out Type t)) return t;
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
                return typesByName[name] = t;
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            if (activeInHierarchy)
                foreach (Component c in ComponentList.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) found |= mb.Call(methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            var path = parts.Where(p => p.Length > 0).ToArray();
            if (path.Length == 0) return null;
            foreach (GameObject g in scene)
            {
                if (g.destroyed || !g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
                Transform t = g.transform;
                int i = path.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != path[i]) break;
                }
                if (i < 0 && (!rooted || t.parent == null)) return g;
            }
            return null;
        }

        /// <summary>
        /// Any tag string is accepted here, and an unknown one gives an empty array, whereas Unity
        /// throws when the tag is not defined in its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Cube ? "BoxCollider"
                : type == PrimitiveType.Plane || type == PrimitiveType.Quad ? "MeshCollider" : "CapsuleCollider";
            foreach (string n in new[] { "MeshFilter", "MeshRenderer", collider })
                if (typeof(GameObject).Assembly.GetType("UnityEngine." + n) is Type t) g.AddComponent(t);
            return g;
        }

        internal GameObject CopyTree(GameObject parentCopy, Dictionary<Object, Object> map)
        {
            var g = new GameObject(name, transform is RectTransform) { m_Active = m_Active, layer = layer, tag = tag, placeholder = placeholder };
            map[this] = g;
            map[transform] = g.transform;
            g.transform.CopyLocal(transform);
            if (parentCopy != null) g.transform.AttachTo(parentCopy.transform);
            foreach (Component c in ComponentList.Skip(1))
            {
                var n = (Component)Create(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform t in transform.children) t.gameObject.CopyTree(g, map);
            return g;
        }

        internal void SetTransform(Transform t) => ComponentList[0] = t;
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
