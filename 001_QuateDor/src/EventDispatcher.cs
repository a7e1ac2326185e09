/*
 * Keeps a list of delegates for each event name. Trigger boxes its arguments, and Fire offers them
 * to each listener in order, converting them where Fit allows. A listener is added even if it is
 * already present and is removed one instance at a time. Listeners may add or remove listeners
 * during an event, because Fire iterates over a copy of the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Named events. A trigger reaches every listener of its name whose parameters take its
/// arguments (exact delegate type, or assignable/convertible values); others are skipped.
/// </summary>
public static class EventDispatcher
{
    private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string name, Action listener) { Add(name, listener); }
    public static void AddListener<T>(string name, Action<T> listener) { Add(name, listener); }
    public static void AddListener<T1, T2>(string name, Action<T1, T2> listener) { Add(name, listener); }
    public static void AddListener<T1, T2, T3>(string name, Action<T1, T2, T3> listener) { Add(name, listener); }
    public static void AddListener<T1, T2, T3, T4>(string name, Action<T1, T2, T3, T4> listener) { Add(name, listener); }

    public static void RemoveListener(string name, Action listener) { Remove(name, listener); }
    public static void RemoveListener<T>(string name, Action<T> listener) { Remove(name, listener); }
    public static void RemoveListener<T1, T2>(string name, Action<T1, T2> listener) { Remove(name, listener); }
    public static void RemoveListener<T1, T2, T3>(string name, Action<T1, T2, T3> listener) { Remove(name, listener); }
    public static void RemoveListener<T1, T2, T3, T4>(string name, Action<T1, T2, T3, T4> listener) { Remove(name, listener); }

    public static void Trigger(string name) { Fire(name); }
    public static void Trigger<T>(string name, T a) { Fire(name, a); }
    public static void Trigger<T1, T2>(string name, T1 a, T2 b) { Fire(name, a, b); }
    public static void Trigger<T1, T2, T3>(string name, T1 a, T2 b, T3 c) { Fire(name, a, b, c); }
    public static void Trigger<T1, T2, T3, T4>(string name, T1 a, T2 b, T3 c, T4 d) { Fire(name, a, b, c, d); }

    private static void Add(string name, Delegate listener)
    {
        // A null listener is ignored.
        if (listener == null)
        {
            return;
        }
        if (!listeners.TryGetValue(name, out var list))
        {
            listeners[name] = list = new List<Delegate>();
        }
        list.Add(listener);
    }

    private static void Remove(string name, Delegate listener)
    {
        if (listeners.TryGetValue(name, out var list))
        {
            list.Remove(listener);
        }
    }

    private static void Fire(string name, params object[] args)
    {
        if (!listeners.TryGetValue(name, out var list))
        {
            return;
        }
        foreach (var listener in list.ToArray())
        {
            // Reads the parameter types from the delegate's Invoke method, so any delegate type
            // works. A listener whose parameter count differs is skipped; for example, an
            // Action<string> is not called by a Trigger with no arguments.
            var parameters = listener.GetType().GetMethod("Invoke").GetParameters();
            if (parameters.Length != args.Length)
            {
                continue;
            }
            var values = new object[args.Length];
            bool fits = true;
            // Stops at the first argument that cannot be fitted. values holds the arguments after
            // conversion.
            for (int i = 0; i < args.Length && fits; i++)
            {
                fits = Fit(args[i], parameters[i].ParameterType, out values[i]);
            }
            if (!fits)
            {
                continue;
            }
            try
            {
                listener.DynamicInvoke(values);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the listener's own exception with its original stack trace, so the
                // listeners after it are not called.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    private static bool Fit(object value, Type type, out object result)
    {
        result = value;
        if (value == null)
        {
            // null fits any reference type or Nullable<T>, but not a plain value type such as int.
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        }
        if (type.IsInstanceOfType(value))
        {
            return true;
        }
        // Primitive and enum parameters accept convertible values. For example, the int 2 reaches
        // an Action<float> as 2f, or an enum parameter as the member with value 2. The string
        // "1.5" sent to an Action<int> throws inside ChangeType, so that listener is skipped.
        if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
        {
            try
            {
                result = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
                return true;
            }
            catch (Exception)
            {
            }
        }
        return false;
    }
}
