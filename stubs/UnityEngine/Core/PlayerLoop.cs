// Stand-in for the Unity engine (core): the player loop (one entry, PlayerLoop.RunFrames; OnGUI with the pointer's events), Time, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal struct Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public Invocation(MonoBehaviour o, string m, float d) { owner = o; method = m; due = d; }
        }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

        /// <summary>Engine parts hook here: EarlyUpdate runs after time advances, before Start/Update; FrameEnd after the frame's destroys.</summary>
        internal static event Action EarlyUpdate, FrameEnd;

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameSeconds = 1f / 30f;

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        /// <summary>Runs frames until done() holds (checked before each frame); false if maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames; i++) { if (done()) return true; RunFrame(); }
            return done();
        }

        /// <summary>Destroys every scene object and forgets coroutines, invokes and time.</summary>
        public static void Reset()
        {
            GameObject.Clear();
            Resources.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            Time.Reset();
        }

        public static void RunFrame()
        {
            // A wait for the frame's end begun between frames (by the player's commands) ends that frame.
            Resume(c => c.wait is WaitForEndOfFrame && c.between, true);
            inFrame = true;
            Time.Advance(FrameSeconds);
            EarlyUpdate?.Invoke();
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && Live(b)) { any = true; b.RunStart(); }
                if (!any) break;
            }
            // FixedUpdate runs exactly once per frame here, whatever time has passed. Unity runs
            // it zero or more times per frame at its fixed timestep.
            Each("FixedUpdate");
            Resume(c => c.wait is WaitForFixedUpdate, false);
            Each("Update");
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > Time.time || !invokes.Remove(inv)) continue;
                if (inv.owner != null) inv.owner.Call(inv.method, null);
            }
            Resume(c => c.Ready(), false);
            Each("LateUpdate");
            foreach (EventType e in GuiEvents())
            {
                Event.current = new Event { type = e };
                Each("OnGUI");
            }
            Resume(c => c.wait is WaitForEndOfFrame, true);
            foreach (var d in doomed.ToArray())
                if (d.Value <= Time.time) { doomed.Remove(d); Object.DestroyNow(d.Key); }
            FrameEnd?.Invoke();
            inFrame = false;
        }

        internal static bool inFrame;

        // OnGUI gets the frame's pointer event (down, up, or drag when moved while held), then a repaint.
        static IEnumerable<EventType> GuiEvents()
        {
            // No Layout event is produced, and no keyboard or other event types are sent. Unity
            // gives OnGUI a Layout event before each other event.
            if (Input.GetMouseButtonDown(0)) yield return EventType.MouseDown;
            else if (Input.GetMouseButtonUp(0)) yield return EventType.MouseUp;
            else if (Input.GetMouseButton(0) && (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)) yield return EventType.MouseDrag;
            yield return EventType.Repaint;
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enableCalled && b.enabled && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && Live(b)) b.Send(message);
        }

        static void Resume(Predicate<Coroutine> ready, bool sameFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && (sameFrame || c.waitFrame < Time.frameCount) && ready(c)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object o, float t) => doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
    }

    public static class Time
    {
        public static float deltaTime { get; private set; } = PlayerLoop.FrameSeconds;
        public static float unscaledDeltaTime { get; private set; } = PlayerLoop.FrameSeconds;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = unscaledTime = 0f;
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = PlayerLoop.FrameSeconds;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Starts as true and stays so unless a subclass sets it, so a coroutine yielding one
        /// resumes in the next frame. Unity's operations report false until their work completes.
        /// </summary>
        public virtual bool isDone { get; protected set; } = true;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal bool between;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop() => done = true;

        void Finish()
        {
            done = true;
            foreach (Coroutine c in PlayerLoop.coroutines.ToArray())
                if (!c.done && c.wait == this) c.Step();
        }

        internal bool Ready()
        {
            if (owner.destroyed) { done = true; return false; }
            switch (wait)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                between = !PlayerLoop.inFrame;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y is Coroutine c && c.done) continue;
                return;
            }
        }
    }
}
