using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spreads drawing work over frames: tasks run in the order added, a few per frame, and a task
/// whose owner was destroyed meanwhile is dropped.
/// </summary>
public class QueuedActionExecutor : SSingleton<QueuedActionExecutor>
{
    private const int TASKS_PER_FRAME = 64;

    private readonly Queue<KeyValuePair<Action, UnityEngine.Object>> tasks = new Queue<KeyValuePair<Action, UnityEngine.Object>>();

    public void AddTask(Action task, UnityEngine.Object owner)
    {
        tasks.Enqueue(new KeyValuePair<Action, UnityEngine.Object>(task, owner));
    }

    private void Update()
    {
        for (var i = 0; i < TASKS_PER_FRAME && tasks.Count > 0; i++)
        {
            var task = tasks.Dequeue();
            if (task.Value != null)
            {
                task.Key();
            }
        }
    }
}
