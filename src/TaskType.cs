/*
 * Lists the task kinds the task system tracks, with each goal described in its member's comment.
 */
using UnityEngine;
//任务系统
public enum TaskType
{
    CtyKill,//杀死n只怪物 (击杀困难的腐烂造物计算在内)
    Level,//达到10级
    KillCount,// 总共消灭
    Win,// 在以下世界获胜 苔原 迷宫 腐烂城市任务
    Abs,//保持健康状态500生命值
    LoginDay,//进行连续三天的游戏
    CtyWin,//连续不间断杀十只怪物任务
}
