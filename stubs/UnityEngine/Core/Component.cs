// Stand-in for the Unity engine (core): Component, Behaviour and MonoBehaviour with messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled != value) { m_Enabled = value; EnabledChanged(); } }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        [NonSerialized] internal bool awoken, enableCalled, started;

        public static void print(object message) => Debug.Log(message);

        internal static MethodInfo Message(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                return messages[(type, name)] = m;
            }
        }

        internal object Send(string name)
        {
            MethodInfo m = Message(GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal bool Call(string name, object arg)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1) continue;
                    Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
                    object[] args = pt == null ? null : new[] { arg == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null)
                        : pt.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
                    try
                    {
                        object r = m.Invoke(this, args);
                        if (r is IEnumerator e && m_GameObject.activeInHierarchy) StartCoroutine(e);
                    }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return true;
                }
            return false;
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabled && !enableCalled && !destroyed && m_GameObject.activeInHierarchy)
            {
                enableCalled = true;
                PlayerLoop.behaviours.Add(this);
                Send("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (!enableCalled) return;
            enableCalled = false;
            PlayerLoop.behaviours.Remove(this);
            Send("OnDisable");
        }

        internal void Destroyed()
        {
            StopAllCoroutines();
            CancelInvoke();
            if (awoken && !destroyed) Send("OnDestroy");
        }

        internal override void EnabledChanged()
        {
            if (m_GameObject == null || !m_GameObject.registered || !m_GameObject.activeInHierarchy) return;
            if (enabled) Activate(); else Deactivate();
        }

        internal void RunStart()
        {
            started = true;
            if (Send("Start") is IEnumerator e) StartCoroutine(e);
        }

        /// <summary>
        /// StartCoroutine takes only an IEnumerator in this stub, while Unity also accepts a method
        /// name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>
        /// Only the Coroutine overload of StopCoroutine exists here, while Unity's also takes an
        /// IEnumerator or a method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in PlayerLoop.coroutines.ToArray()) if (c.owner == this) c.Stop(); }

        /// <summary>
        /// Only Invoke and the parameterless CancelInvoke exist here, while Unity also offers
        /// InvokeRepeating, IsInvoking and CancelInvoke by method name.
        /// </summary>
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add(new PlayerLoop.Invocation(this, methodName, Time.time + time));
        public void CancelInvoke() => PlayerLoop.invokes.RemoveAll(i => i.owner == this);
    }
}
