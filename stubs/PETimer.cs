/*
 * Stand-in for the PETimer library, compiled with the game for its PETimeUnit: AddTimeTask queues a
 * callback, and Update calls each task when its delay has passed in unscaled time, as many times as
 * its count, then drops it.
 */
using System;
using System.Collections.Generic;

public class PETimer
{
    private class TimeTask
    {
        public int id;
        public Action<int> callback;
        public double delay;
        public double due;
        public int count;
    }

    private readonly List<TimeTask> m_Tasks = new List<TimeTask>();
    private int m_NextId;

    public PETimer(int interval)
    {
    }

    public int AddTimeTask(Action<int> callback, double delay, PETimeUnit timeUnit = PETimeUnit.Millisecond, int count = 1)
    {
        switch (timeUnit)
        {
            case PETimeUnit.Millisecond:
                delay /= 1000;
                break;
            case PETimeUnit.Minute:
                delay *= 60;
                break;
            case PETimeUnit.Hour:
                delay *= 3600;
                break;
            case PETimeUnit.Day:
                delay *= 86400;
                break;
        }
        TimeTask task = new TimeTask { id = ++m_NextId, callback = callback, delay = delay, due = UnityEngine.Time.realtimeSinceStartup + delay, count = Math.Max(count, 1) };
        m_Tasks.Add(task);
        return task.id;
    }

    public void Update()
    {
        double now = UnityEngine.Time.realtimeSinceStartup;
        foreach (TimeTask task in m_Tasks.ToArray())
        {
            if (now < task.due)
            {
                continue;
            }
            task.count--;
            task.due += task.delay;
            if (task.count <= 0)
            {
                m_Tasks.Remove(task);
            }
            task.callback(task.id);
        }
    }
}
