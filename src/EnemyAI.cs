/*
 * Controls an AI entity that heads for the nearest crystal or prop and reacts to touching other
 * enemies. Each frame it scans m_SkillDownList: a larger enemy with isRos sets isColEnemy, and a
 * defending one sets isDefenseCol. Each case schedules a short one-shot timer whose callbacks
 * either halt the entity or flee, clearing isRosMove first and later restoring it. While
 * isRandomMove is true, SetMove re-aims the entity every MoveTimeIndex seconds. The flags and the
 * cached controller are shared between the frame update and those timer callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class EnemyAI : IState
{
    /// <summary>
    /// isColEnemy and isDefenseCol are each set only while the other is false, and both are cleared
    /// when no enemy is in contact.
    /// </summary>
    bool isColEnemy = false;
    bool isDefenseCol = false;
    BaseContorller contorller;
    Transform EnemyPos;
    BaseContorller defenseCtrl;
    /// <summary>
    /// MoveTime counts down to the next SetMove, and MoveTimeIndex is the interval it is reset to.
    /// </summary>
    float MoveTimeIndex = 1;
    float MoveTime = 1;
    bool isRandomMove = true;
    int colTime = 1;
    public void Enter(EntityBase entity, params object[] par)
    {
        // The timer callbacks use this cached controller, so Enter must run before any of them
        // fire.
        contorller = entity.contorller;
        SetMove(entity);
    }

    public void Exit(EntityBase entity, params object[] par)
    {

    }

    public void Process(EntityBase entity, params object[] par)
    {

    }

    public void UpdateState(EntityBase entity, params object[] par)
    {
        // Contacts are only examined while isRos or defense is on. The check below switches isRos
        // on whenever both are off, so this branch runs from the next frame.
        if (contorller.isRos || contorller.IsDefense)
        {
            if (contorller.m_SkillDownList.Count > 0)
            {
                bool isEnemy = false;

                for (int i = 0; i < contorller.m_SkillDownList.Count; i++)
                {
                    GameObject enemyEntity = entity.contorller.m_SkillDownList[i];

                    // Destroyed or inactive entries are removed, and i steps back so the element
                    // shifted into slot i is not skipped.
                    if (enemyEntity == null || !enemyEntity.gameObject.activeSelf)
                    {
                        entity.contorller.m_SkillDownList.Remove(enemyEntity);
                        i--;
                        continue;
                    }
                    //有碰到敌人啦
                    if (enemyEntity.tag == Constans.TagEnemy)
                    {
                        isEnemy = true;
                        BaseContorller otherController = enemyEntity.GetComponent<BaseContorller>();
                        // Only a larger enemy with isRos counts as a threat. An equal or smaller
                        // one is ignored here.
                        if (otherController.isRos)
                        {

                            if (otherController.Volume > contorller.Volume)
                            {
                                EnemyPos = otherController.transform;
                                if (!isColEnemy && !isDefenseCol)
                                {
                                    Debug.Log("AI碰到大的了");
                                    isColEnemy = true;
                                    // colTime is 1 to 3, giving a delay of 100 to 300 ms before
                                    // UpdateColTime runs.
                                    colTime = Random.Range(1, 4);
                                    GameStart.Instance.peTimer.AddTimeTask((int id) =>
                                    {
                                        UpdateColTime();

                                    }, colTime * 100, PETimeUnit.Millisecond, 1);


                                }
                            }
                        }
                        else if (otherController.IsDefense)
                        {
                            if (!isDefenseCol && !isColEnemy)
                            {
                                Debug.Log("AI碰到防御的了");
                                defenseCtrl = otherController;
                                isDefenseCol = true;
                                // t is 1 to 5, giving a 100 to 500 ms delay before the defense
                                // reaction.
                                int t = Random.Range(1, 6);
                                GameStart.Instance.peTimer.AddTimeTask((int id) =>
                                {
                                    UpdateDefenseColTime();

                                }, t * 100, PETimeUnit.Millisecond, 1);
                            }

                        }

                    }
                }
                // isEnemy is set by any enemy-tagged entry, even a smaller one, so touching any
                // enemy keeps the current collision flags.
                if (!isEnemy)
                {
                    isColEnemy = false;
                    isDefenseCol = false;
                    isRandomMove = true;
                }
            }
            else
            {
                isColEnemy = false;
                isDefenseCol = false;
                isRandomMove = true;
            }

        }
        if (!contorller.isRos && !contorller.IsDefense)
        {
            contorller.SetRos(true);
        }
        if (isRandomMove)
        {
            MoveTime -= Time.deltaTime;
            if (MoveTime <= 0)
            {
                SetMove(entity);
                MoveTime = MoveTimeIndex;
            }
        }
    }
    public void UpdateDefenseColTime()
    {
        // If the flag was cleared while the timer waited, nothing happens. If the other entity has
        // stopped defending, wandering resumes.
        if (isDefenseCol)
        {
            if (defenseCtrl.IsDefense)
            {
                // The choice between stopping and running away is 50/50.
                int t = Random.Range(0, 2);
                if (t == 0)
                {
                    DefenseStop();
                }
                else
                {
                    DefenseMove();
                }
            }
            else
            {
                isRandomMove = true;
            }
        }
    }
    /// <summary>
    /// 止步
    /// </summary>
    public void DefenseStop()
    {
        isRandomMove = false;
        contorller.SetMove(Vector2.zero);
        // The float overload gives a pause of 0.1 to 1.1 seconds.
        float time = Random.Range(0.1f, 1.1f);
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
        {
            isRandomMove = true;
        }, (int)(time * 1000), PETimeUnit.Millisecond, 1);
    }
    /// <summary>
    /// 反方向跑
    /// </summary>
    public void DefenseMove()
    {
        isRandomMove = false;
        // Points away from the defender, and the entity runs that way for 1 second.
        Vector3 dir = (contorller.transform.position - defenseCtrl.transform.position).normalized;
        contorller.SetMove(dir);
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
        {
            isRandomMove = true;

        }, 1000, PETimeUnit.Millisecond, 1);

    }
    public void UpdateColTime()
    {
        if (isColEnemy)
        {
            //添加等待时间吧
            isRandomMove = false;
            contorller.SetMove(Vector2.zero);
            // The entity waits 1 to 3 seconds, and then UpdateStopTime checks again whether to
            // flee.
            float time = Random.Range(1f, 3f);

            GameStart.Instance.peTimer.AddTimeTask((int id) =>
            {
                UpdateStopTime();
            }, time * 1000, PETimeUnit.Millisecond, 1);
        }
    }
    public void UpdateStopTime()
    {
        if (isColEnemy)
        {
            // Flees from the last recorded larger enemy for 1 second, after which wandering
            // resumes.
            Vector3 dir = (contorller.transform.position - EnemyPos.position).normalized;
            contorller.SetMove(dir);
            GameStart.Instance.peTimer.AddTimeTask((int id) =>
            {
                isRandomMove = true;

            }, 1000, PETimeUnit.Millisecond, 1);
        }
        else
        {
            isRandomMove = true;
        }
    }
    public void SetMove(EntityBase entity)
    {
        //走到哪 -- 先获取最近的水晶 没有就找道具

        Transform trans = entity.contorller.CheckCrystal();
        // If no crystal is returned, the search falls back to props, and to a random direction
        // when neither is found.
        if (trans == null)
        {
            trans = entity.contorller.CheckProp();
        }
        Vector3 dir;
        if (trans != null)
        {
            dir = trans.position - contorller.transform.position;
            dir = dir.normalized;
        }
        else
        {
            // Each component is in [-1, 1] and the vector is not normalized, so its length varies,
            // unlike the normalized direction toward a target.
            dir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        }
        entity.contorller.SetMove(dir);
    }
}
