/*
 * Extends the base trigger callbacks to keep two contact lists without duplicates.
 * m_EnemyAttackList gets every object touching the trigger. m_EnemySkillAttackList gets other
 * "Enemy"-tagged objects, but only while the state machine is in AttackState. Leaving the trigger
 * removes an object from both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyContorller : BaseContorller
{
    protected override void OnTrgEnter2D(Collider2D other)
    {
        base.OnTrgEnter2D(other);
        if (!m_EnemyAttackList.Contains(other.gameObject))
        {
            m_EnemyAttackList.Add(other.gameObject);
        }
        bool isAttack = m_entityBase.stateMgr.curAniState == AniState.AttackState;
        // The entity's own GameObject is excluded. Entries added here drive the skill decision in
        // AttackState, which clears this list on Exit.
        if (!m_EnemySkillAttackList.Contains(other.gameObject) && isAttack && other.gameObject.tag == "Enemy" && other.gameObject != gameObject)
        {
            m_EnemySkillAttackList.Add(other.gameObject);
        }
    }
    protected override void OnTrgStay2D(Collider2D other)
    {
        base.OnTrgStay2D(other);
        if (!m_EnemyAttackList.Contains(other.gameObject))
        {
            m_EnemyAttackList.Add(other.gameObject);
        }
        bool isAttack = m_entityBase.stateMgr.curAniState == AniState.AttackState;
        // Stay repeats the Enter logic, so an object that was already overlapping when AttackState
        // began is still picked up.
        if (!m_EnemySkillAttackList.Contains(other.gameObject) && isAttack && other.gameObject.tag == "Enemy" && other.gameObject != gameObject)
        {
            m_EnemySkillAttackList.Add(other.gameObject);
        }
    }
    protected override void OnTrgExit2D(Collider2D other)
    {
        base.OnTrgExit2D(other);

        if (m_EnemyAttackList.Contains(other.gameObject))
        {
            m_EnemyAttackList.Remove(other.gameObject);
        }
        if (m_EnemySkillAttackList.Contains(other.gameObject))
            m_EnemySkillAttackList.Remove(other.gameObject);
    }
}
