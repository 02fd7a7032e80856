/*
 * Enumerations for the upgradeable attributes won from the lottery and for lottery rarity tiers.
 */
using UnityEngine;


/// <summary>
/// 抽奖得到的 可升级的 强化属性
/// </summary>
public enum RandomUpType
{
    //加速度
    SpeedType,  
    //提升硬币掉落的概率
    SettCoinType,  
    //提升经验值的掉落概率
    SettExpType,
}
//抽奖箱
public enum Rarity
{
    /// <summary>
    /// Explicit values give each tier a fixed number from 0 to 4.
    /// </summary>
    None=0,
    //普通
    Ordinary = 1,
    //精英
    Rare = 2,
    //英雄
    Gourmet = 3,
    //史诗
    Epic = 4,
}
