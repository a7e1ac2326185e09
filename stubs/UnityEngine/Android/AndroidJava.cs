// Stand-in for the Unity engine (AndroidJavaClass, AndroidJavaObject, Network): every Java call reaches AndroidHost, the stand-in of the phone's host activity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AndroidCall
    {
        public string Class { get; internal set; }
        public string Method { get; internal set; }
        public object[] Args { get; internal set; }

        public override string ToString()
        {
            return Class + "." + Method + "(" + string.Join(", ", Args) + ")";
        }
    }

    // The host activity of a phone without the hardware or permissions asked for: it records each call (printed with
    // UNITY_LOG=1) and answers false, null or zero unless Answers (by method name) or Fields (by field name) say otherwise.
    public static class AndroidHost
    {
        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
        public static readonly Dictionary<string, object> Fields = new Dictionary<string, object> { { "rotR", new float[9] } };

        internal static object Call(string cls, string method, object[] args)
        {
            lock (Calls)
            {
                Calls.Add(new AndroidCall { Class = cls, Method = method, Args = args ?? new object[0] });
                if (System.Environment.GetEnvironmentVariable("UNITY_LOG") == "1") System.Console.Error.WriteLine("[host] " + Calls[Calls.Count - 1]);
            }
            return Answers.TryGetValue(method, out object v) ? v : null;
        }
    }

    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidHost.Call(className, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return AndroidHost.Call(className, methodName, args) is T t ? t : default(T);
        }

        public T Get<T>(string fieldName)
        {
            return AndroidHost.Fields.TryGetValue(fieldName, out object v) && v is T t ? t : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className);
            }
            return Get<T>(fieldName);
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get { return "127.0.0.1"; }
        }
    }

    public static class Network
    {
        public static NetworkPlayer player
        {
            get { return new NetworkPlayer(); }
        }
    }
}
