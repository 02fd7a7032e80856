/*
 * Wandering state. Every TragetTime seconds, SetMove picks a random direction and randomly turns
 * on isRos, skill-1 charging, or neither. Each frame it also checks m_SkillDownList. A larger
 * enemy switches on defense while energy is above zero, and otherwise isRos is switched on. A
 * defending enemy turns isRos off after a short random delay kept in isNoRos and NoRosTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyMoveState : IState
{
    float curTime = 0;
    float TragetTime = 2;
    bool isNoRos;
    float NoRosTime;
    public void Enter(EntityBase entity, params object[] par)
    {
        entity.contorller.SetMove(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
    }
    public void Exit(EntityBase entity, params object[] par)
    {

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
        // Skill-1 charging is cancelled as soon as anything is in m_SkillDownList.
        if (entity.contorller.isSkill1Down && entity.contorller.m_SkillDownList.Count > 0)
        {
            entity.contorller.SetSkill1Energy(false);
        }
        bool isRos = true;
        if (entity.contorller.m_SkillDownList.Count > 0)
        {



            for (int i = 0; i < entity.contorller.m_SkillDownList.Count; i++)
            {
                GameObject enemyEntity = entity.contorller.m_SkillDownList[i];
                // Dead or inactive entries are removed, and i is decremented so the next element
                // is not skipped.
                if (enemyEntity == null || !enemyEntity.gameObject.activeSelf)
                {
                    entity.contorller.m_SkillDownList.Remove(enemyEntity);
                    i--;
                    continue;
                }
                if (enemyEntity.tag == Constans.TagEnemy)
                {

                    BaseContorller otherController = enemyEntity.GetComponent<BaseContorller>();
                    // One larger enemy anywhere in the list is enough to clear isRos for this
                    // frame.
                    if (entity.contorller.Volume < otherController.Volume)
                    {
                        isRos = false;
                    }

                    if (otherController.IsDefense)
                    {
                        // The delay is picked once per contact, from 0.5 to 1 s, and is counted
                        // down across frames while a defending enemy stays in the list.
                        if (!isNoRos)
                        {
                            isNoRos = true;
                            NoRosTime = Random.Range(0.5f, 1f);
                        }
                        if (isNoRos && NoRosTime >= 0)
                        {
                            NoRosTime -= Time.deltaTime;
                            if (NoRosTime <= 0)
                            {
                                isNoRos = false;
                                entity.contorller.SetRos(false);
                            }
                        }
                    }
                }
            }
            if (isRos)
            {
                entity.contorller.SetDefense(false);
                entity.contorller.SetRos(true);
            }
            else if (entity.contorller.Energy > 0)
            {
                entity.contorller.SetDefense(true);
            }
            else
            {
                entity.contorller.SetRos(true);
            }
        }
        else if (entity.contorller.IsDefense)
        {
            // Once no contacts remain, defense is dropped.
            entity.contorller.SetDefense(false);
        }
    }

    public void SetMove(EntityBase entity)
    {
        // index is 0 to 99. Below 30 (30%) only isRos is turned on. From 30 to 49 (20%) skill-1
        // charging is turned on if energy is above zero. Every other roll, including 30 to 49 with
        // no energy, turns both off.
        int index = Random.Range(0, 100);
        if (index < 30)
        {

            entity.contorller.SetSkill1Energy(false);
            entity.contorller.SetRos(true);
        }
        else if (index < 50 && entity.contorller.Energy > 0)
        {
            entity.contorller.SetRos(false);
            entity.contorller.SetSkill1Energy(true);
        }
        else
        {
            entity.contorller.SetSkill1Energy(false);
            entity.contorller.SetRos(false);
        }
        entity.contorller.SetMove(new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
    }
}
