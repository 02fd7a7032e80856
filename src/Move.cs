/*
 * Wandering state. Every TragetTime seconds, SetMove either picks a new random direction or
 * switches to AttackState. Each frame, skill 1 is turned on when an enemy is in m_EnemyAttackList
 * and energy is above 50, and turned off once m_AttackGo is empty.
 */
using UnityEngine;

public class Move : IState
{
    float curTime = 0;
    float skill1Time;
    float TragetTime = 2;
    bool skill1Down;
    public bool isUseSkll1;
    public void Enter(EntityBase entity, params object[] par)
    {
        Debug.Log("进入移动状态");
        entity.contorller.SetMove(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        // A true first argument, which AttackState passes when its dash ends, makes SetMove roll
        // at once, so the entity can go straight back to AttackState. The cast throws if par[0] is
        // not a bool.
        if (par != null && par.Length > 0)
        {
            bool isAIQuest = (bool)par[0];
            if (isAIQuest)
            {
                SetMove(entity);
            }
        }

    }

    public void Exit(EntityBase entity, params object[] par)
    {
        // The next state therefore starts with skill 1 off and no stored contacts.
        entity.UseSkill1(false);
        entity.contorller.m_EnemyAttackList.Clear();
    }

    public void Process(EntityBase entity, params object[] par)
    {

    }

    public void UpdateState(EntityBase entity, params object[] par)
    {
        curTime += Time.deltaTime;
        if (curTime >= TragetTime)
        {
            curTime = 0;
            SetMove(entity);
        }
        if (!entity.contorller.isRos)
        {
            if (entity.contorller.m_EnemyAttackList.Count > 0 && entity.contorller.Energy > 50)
            {
                entity.UseSkill1(true);
            }
        }
        else if (entity.contorller.isRos && entity.contorller.m_AttackGo.Count <= 0)
        {
            entity.UseSkill1(false);
        }

    }
    public void SetMove(EntityBase entity)
    {
        int index = Random.Range(0, 100);
        // index 31 to 99 (69%) changes direction, and 0 to 30 (31%) switches to AttackState.
        if (index > 30)
        {
            entity.contorller.SetMove(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        }
        else
        {
            entity.stateMgr.ChangeStatus(entity, AniState.AttackState);
        }
    }
}
