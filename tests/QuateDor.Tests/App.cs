using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UIControl;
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
    }

    /// <summary>A new start: the scene made again; stored preferences kept unless fresh.</summary>
    public static void Start(bool fresh = true, bool embedded = false)
    {
        if (fresh) PlayerPrefs.DeleteAll();
        UIPage.allPages = null;
        Scene.Load(embedded);
        PlayerLoop.RunFrames(60);
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Program.Run(c);
    }

    public static bool Shown(string page)
    {
        GameObject go = GameObject.Find("UIRoot/NormalRoot/" + page + "(Clone)") ?? GameObject.Find("UIRoot/PopupRoot/" + page + "(Clone)");
        return go != null && go.activeSelf;
    }
}
