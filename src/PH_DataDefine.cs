/*
 * Shared enumerations for time units, character and enemy states, enemy spawn types, drop kinds
 * and video types. All use default numbering, so in EnemyObjType Shu is 0, BaseOBJ is 1 and Prop0
 * is 2.
 */
using UnityEngine;

//PE表的时间单位
public enum PETimeUnit
{
    Millisecond,
    Second,
    Minute,
    Hour,
    Day,
}

/// <summary>
/// 角色状态
/// </summary>
public enum AniState
{
    None,
    Move,
    //攻击状态
    AttackState,
    //怪物移动状态
    EnemyMoveState,
    EnemyAI,
}

//怪物出生类型
public enum EnemyType
{
    None,
    One,
    Two,
}

//掉落物种类
public enum PropType
{
    Shu,
    Box,
}

//掉落物
public enum EnemyObjType
{
    Shu,
    //怪物本身
    BaseOBJ,
    Prop0,
    Prop1,
    Prop2,
    Prop3,
    Prop4,
    Prop5,
    Prop6,
    Prop7,
    Prop8,
    Prop9,
    Prop10,
    Prop11,
    Prop12,
    Prop13,
}

//视频类型
public enum VideoType
{
    None,
    Choujiang,
    Reward,
}
