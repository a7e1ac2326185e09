// Stand-in for Loom: runs work on a pool thread and queued actions on the main thread's player loop.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    static Loom current;
    static readonly List<Action> queued = new List<Action>();

    static void Initialize()
    {
        if (current == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            current = go.AddComponent<Loom>();
        }
    }

    public static void RunAsync(Action action)
    {
        Initialize();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }

    public static void QueueOnMainThread(Action action)
    {
        // Unlike Loom, whose QueueOnMainThread goes through Current and so creates the runner,
        // this only queues; the actions wait until RunAsync has created it.
        lock (queued)
        {
            queued.Add(action);
        }
    }

    void Update()
    {
        Action[] run;
        lock (queued)
        {
            run = queued.ToArray();
            queued.Clear();
        }
        foreach (Action a in run)
        {
            a();
        }
    }
}
