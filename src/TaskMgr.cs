/*
 * Loads all tasks at start, restores each one's saved progress and finished flag, and subscribes
 * only unfinished tasks to a shared check delegate. CheckClick broadcasts an event type and count
 * to every subscriber, and each Task filters by its own type.
 */
using System.Collections.Generic;

public class TaskMgr : SingleMono<TaskMgr>
{
    public delegate void Check(TaskType taskType,int count);
    Check ChangeCheck;
    public List<Task> TaskList = new List<Task>();

    public override void Init()
    {
        base.Init();
        TaskList= ResMgr.Instance.GetAllTask(Constans.TaskPath);
        
        foreach (Task task in TaskList)
        {
            string str;
            if (task.TaskType == TaskType.CtyKill)
            {
                str = "0|0";
            }
            else {
                str = "0";
            }
            // Default progress is 0|0 for CtyKill and 0 otherwise, matching what Task.Check
            // parses.
            task.curCount=   Tools.Instance.GetString("TaskStr" + task.ID, str);
            if ( Tools.Instance.GetInt("TaskInt" + task.ID, -1) > 0)
            {
                task.isFinish = true;
            }
            else
            {
                task.isFinish = false;
                ChangeCheck += task.Check;
            }
        }
    }
    /// <summary>
    /// Tasks finished during the session stay subscribed but return early in Check.
    /// </summary>
    public void CheckClick(TaskType type,int count=1)
    {
        if (ChangeCheck != null)
        {
            ChangeCheck(type, count);
        }
    }
    /// <summary>
    /// Matches on RewardID rather than ID and returns the first task with that reward, or null.
    /// </summary>
    public Task GetTask(int id)
    {
        foreach (Task task in TaskList)
        {
            if (task.RewardID == id)
            {
                return task;
            }
        }
        return null;
    }
}
