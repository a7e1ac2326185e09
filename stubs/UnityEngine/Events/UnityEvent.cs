// Stand-in for the Unity engine (UI/Events/Input): UnityEvent with runtime listeners, called in the order added,
// after its persistent calls (those a prefab's inspector sets, which Instantiate gives the copy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        internal readonly List<Delegate> persistent = new List<Delegate>();

        protected void Add(Delegate call) => calls.Add(call);
        protected void Remove(Delegate call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();

        // A listener added or removed while the event runs takes effect from the next Invoke, as in Unity.
        protected Delegate[] Calls() => persistent.Concat(calls).ToArray();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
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

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // The editor's tool that sets an event's persistent calls, as a prefab holds them (the player's scene uses it).
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.persistent.Add(call);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.persistent.Add(call);
    }
}
