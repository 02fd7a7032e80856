/*
 * Tracks one task's progress and grants its reward when the task is done. Check handles each
 * reported event: it ignores other task types and finished tasks, updates curCount by rules that
 * depend on the type, and saves the progress string under TaskStr plus ID. On completion, OnFinish
 * records the task as done, marks the reward cloth as owned and refreshes the matching shop items.
 */
using UnityEngine;

/// <summary>
/// 任务类
/// </summary>
public class Task
{
    public int ID;
    public TaskType TaskType;
    /// <summary>
    /// Target as text: a single number, or for CtyKill the needed count and a per-event threshold
    /// joined by |.
    /// </summary>
    public string Count;
    /// <summary>
    /// Progress text in the same shape as Count; TaskMgr restores it before any Check, since Check
    /// parses it.
    /// </summary>
    public string curCount;
    public int RewardID;
    public bool isFinish;//是否完成
    /// <summary>
    /// 检查
    /// </summary>
    /// <param name="taskType"></param>
    /// <param name="count"></param>
    public void Check(TaskType taskType,int count) {
        if (taskType == this.TaskType)
        {
            if (isFinish) return;
            if (this.TaskType == TaskType.CtyKill)
            {
                string[] curs = curCount.Split('|');
                string[] counts = this.Count.Split('|');
                int cur0Count = int.Parse(curs[0]);
                int cur1Count = int.Parse(curs[1]);
                int count0 = int.Parse(counts[0]);
                int count1 = int.Parse(counts[1]);
                // Only the first CtyKill value changes. For example, Count 5|3, curCount 2|0 and
                // count 4 give 4 ≥ 3, so curCount becomes 3|0, still short of 5; the second value
                // is carried through unchanged.
                if (count >= count1)//满足条件1
                {
                    cur0Count++;
                    curCount = cur0Count+"|"+cur1Count;
                    if (cur0Count >= count0)
                    {
                        Debug.Log("完成任务：" + ID);
                        isFinish = true;
                        OnFinish();
                    }
                    else {
                        isFinish = false;
                    }
                }
                
            }
            else if (this.TaskType == TaskType.Win)
            {
                int curCount1 = int.Parse(curCount);
                // Win adds one for a count of 3 or less and otherwise leaves progress as it is.
                if (count<=3)
                {
                    curCount1++;
                }          
                curCount = curCount1 + "";
                if (curCount1 >= int.Parse(this.Count))
                {
                    Debug.Log("完成任务：" + ID);
                    isFinish = true;
                    OnFinish();
                }
                else
                {
                    isFinish = false;
                }
            }
            else if (this.TaskType == TaskType.CtyWin)
            {
                int curCount1 = int.Parse(curCount);
                if (count <= 3)
                {
                    curCount1++;
                }
                else {
                    // CtyWin resets to 0 on any count above 3, so only an unbroken run reaches the
                    // target: target 2 with counts 1, 5, 2 leaves progress at 1.
                    curCount1 = 0;
                }
                curCount = curCount1 + "";
                if (curCount1 >= int.Parse(this.Count))
                {
                    Debug.Log("完成任务：" + ID);
                    isFinish = true;
                    OnFinish();
                }
                else
                {
                    isFinish = false;
                }
            }
            else if (this.TaskType == TaskType.Level || this.TaskType == TaskType.KillCount)
            {
                // Level and KillCount replace progress with the reported value rather than adding
                // to it.
                curCount =count+ "";
                if (count >= int.Parse(this.Count))
                {
                    Debug.Log("完成任务：" + ID);
                    isFinish = true;
                    OnFinish();
                }
                else
                {
                    isFinish = false;
                }
                
            }else{               
                // All other types accumulate: progress 4 plus count 3 against Count 7 completes
                // the task.
                int curCount1 = int.Parse(curCount)+count;
                curCount = curCount1 + "" ;
                if (curCount1 >= int.Parse(this.Count)){
                    Debug.Log("完成任务：" + ID);
                    isFinish = true;
                    OnFinish();
                }
                else
                {
                    isFinish = false;
                }
            }
            // Saved even when nothing changed, such as a CtyKill event below the threshold.
            Tools.Instance .SetString( "TaskStr" + ID, curCount);
        }
    }
    /// <summary>
    /// 奖励
    /// </summary>
    public void OnFinish() {
        // Writing 1 here makes TaskMgr.Init treat the task as finished on the next start and skip
        // subscribing it.
        Tools.Instance.SetInt("TaskInt" + ID, 1);
        Cloth cloth= ResMgr.Instance.GetCloth(RewardID);
        cloth.isHave = true;
        MenuMgr.Instance.LoadCloth();
        Tools.Instance.SetInt( cloth.path, 1);
        // Only shop items holding this same Cloth instance refresh their display.
        foreach (var item in PoolCreateMgr.Instance.CommodityItemList)
        {
            CommodityItem itemTemp= item.GetComponent<CommodityItem>();
            if (cloth == itemTemp.cloth)
            {
                itemTemp.RefieshUI();
            }
        }
    }
}
