using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as the player does, with its data in a fresh folder and the server stand-in
/// on a free port of this machine.
/// </summary>
public static class App
{
    static App()
    {
        string data = Path.Combine(Path.GetTempPath(), "zhouse-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA", Path.Combine(data, "player"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ZHouseServer.Program.Start(port.ToString(), Path.Combine(data, "server"));
        Environment.SetEnvironmentVariable("ZHOUSE_SERVER", "http://127.0.0.1:" + port);
        Program.UseServerAsProxy();
    }

    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Type[] Types = typeof(HouseDriver).Assembly.GetTypes();
    static readonly FieldInfo[] ManagerFields = Types.SelectMany(t => t.GetFields(Statics)).Where(f => typeof(IManager).IsAssignableFrom(f.FieldType)).ToArray();

    /// <summary>
    /// A new start: the scene made again; stored preferences kept unless fresh. As in a new process,
    /// the app's static fields take their first values again.
    /// </summary>
    public static unsafe void Start(bool fresh = true, bool embedded = false)
    {
        if (fresh) PlayerPrefs.DeleteAll();
        PlayerLoop.Reset();
        foreach (Type t in Types.Where(t => !t.ContainsGenericParameters))
        {
            if (t.BaseType is { IsGenericType: true } b && b.Assembly == t.Assembly)
                foreach (FieldInfo f in b.GetFields(Statics)) f.SetValue(null, null);
            FieldInfo[] fields = t.GetFields(Statics);
            if (fields.Any(f => ManagerFields.Contains(f) || f.IsInitOnly && !f.FieldType.IsValueType && f.FieldType != typeof(string))) continue;
            foreach (FieldInfo f in fields.Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null) ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
        ((IDictionary)typeof(EventDispatcher).GetField("listeners", Statics).GetValue(null)).Clear();
        Scene.Load(embedded);
        PlayerLoop.RunFrames(60);
        TakeManagers();
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Program.Run(c);
            TakeManagers();
        }
    }

    /// <summary>Statics that hold a manager of the editor's driver take the one of the driver made since the start.</summary>
    static void TakeManagers()
    {
        object driver = typeof(Singleton<HouseDriver>).GetField("instance", Statics).GetValue(null);
        if (driver != null)
            foreach (FieldInfo f in ManagerFields)
                f.SetValue(null, typeof(HouseDriver).GetProperties().First(p => p.PropertyType == f.FieldType).GetValue(driver));
    }

    public static bool Shown(string page)
    {
        GameObject go = GameObject.Find("UIRoot/NormalRoot/" + page + "(Clone)") ?? GameObject.Find("UIRoot/PopupRoot/" + page + "(Clone)");
        return go != null && go.activeSelf;
    }
}
