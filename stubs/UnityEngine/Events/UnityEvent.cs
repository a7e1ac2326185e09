// Stand-in for the Unity engine (UI/Events/Input): UnityEvent with runtime listeners, called in the order added, after the ones a prefab holds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) => calls.Add(call);
        protected void Remove(Delegate call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();

        // A listener added or removed while the event runs takes effect from the next Invoke, as in Unity.
        protected Delegate[] Calls() => calls.ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        // The calls a prefab holds (a public method of an object, set in Unity's inspector): they are
        // copied with the prefab, pointing at the copy's objects, and run before the runtime listeners.
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [Serializable]
        class PersistentCall { public Object m_Target; public string m_MethodName; }

        /// <summary>What the inspector sets; the player's scene sets it for the prefabs it stands in for.</summary>
        public void AddPersistentListener(Object target, string methodName) => m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });

        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray())
                if (p.m_Target) p.m_Target.GetType().GetMethod(p.m_MethodName, Type.EmptyTypes).Invoke(p.m_Target, null);
            foreach (UnityAction c in Calls()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> c in Calls()) c(arg0);
        }
    }
}
