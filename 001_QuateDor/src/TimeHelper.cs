using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed callback: Action runs after Seconds of frame time, again each period when repeating.
/// </summary>
public class TimeTask
{
    public float Seconds;
    public bool Repeat;
    public Action Action;
    private float elapsed;

    public TimeTask(float seconds, bool repeat, Action action)
    {
        Seconds = seconds;
        Repeat = repeat;
        Action = action;
    }

    /// <summary>
    /// Starts the period again from now.
    /// </summary>
    public void Restart()
    {
        elapsed = 0;
    }

    /// <summary>
    /// Advances the clock; true when the task is done and leaves the list.
    /// </summary>
    public bool Tick(float deltaTime)
    {
        elapsed += deltaTime;
        if (elapsed < Seconds)
        {
            return false;
        }
        elapsed = 0;
        Action?.Invoke();
        return !Repeat;
    }
}

/// <summary>
/// Runs TimeTasks from the player loop; its object is made on first use.
/// </summary>
public class TimeHelper : MonoBehaviour
{
    private static TimeHelper instance;
    private readonly List<TimeTask> tasks = new List<TimeTask>();

    public static TimeHelper TimeInstance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("TimeHelper");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TimeHelper>();
            }
            return instance;
        }
    }

    public void AddTask(TimeTask task)
    {
        if (task != null && !tasks.Contains(task))
        {
            task.Restart();
            tasks.Add(task);
        }
    }

    public void RemoveAllTask()
    {
        tasks.Clear();
    }

    private void Update()
    {
        foreach (var task in tasks.ToArray())
        {
            if (tasks.Contains(task) && task.Tick(Time.deltaTime))
            {
                tasks.Remove(task);
            }
        }
    }
}
