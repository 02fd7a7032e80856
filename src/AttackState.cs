/*
 * Drives an entity toward its battle target for one attack cycle, choosing in Enter between a
 * charged skill dash and a timed switch of skill 1 that reacts to nearby enemies. StateMgr calls
 * Enter once and then UpdateState every frame, and both branches end by asking for Move again. The
 * fields carry that choice and its countdowns from one call to the next. Exit empties the
 * skill-attack list that EnemyContorller fills only while this state is current.
 */
using UnityEngine;
using DG.Tweening;
public class AttackState : IState
{
    int index;
    int skillIndex;
    /// <summary>
    /// Charge countdown in seconds. It starts at skillIndex * 0.5 and is set to -1 once the dash
    /// has been released, which marks the charge as spent.
    /// </summary>
    float curSkillIndex;
    /// <summary>
    /// Seconds left in the toggle branch. Enter resets it to 5 each time that branch is chosen.
    /// </summary>
    float skillTime = 5;
    public void Enter(EntityBase entity, params object[] par)
    {
        // Stops the controller's own movement. From here on, UpdateState moves the position
        // directly toward the target.
        entity.contorller.SetMove(Vector2.zero);
        // The int overload of Random.Range excludes the upper bound, so index is 0 (charge) or 1
        // (toggle), each about half the time.
        index = Random.Range(0, 2);
        if (index == 0)
        {
            // A charge needs at least 20 energy. With less, the state asks for Move at once and
            // skips the setup below.
            if (entity.contorller.Energy < 20)
            {
                entity.stateMgr.ChangeStatus(entity, AniState.Move);
                return;
            }

            // skillIndex is 0 to 3, so the planned charge lasts 0, 0.5, 1 or 1.5 seconds.
            skillIndex = Random.Range(0, 4);
            curSkillIndex = skillIndex * 0.5f;
            entity.contorller.SetSkill1Energy(true);
        }
        else
        {
            skillTime = 5;
        }


    }

    public void Exit(EntityBase entity, params object[] par)
    {
        // The next attack cycle then starts with no enemies carried over from this one.
        entity.contorller.m_EnemySkillAttackList.Clear();
    }

    public void Process(EntityBase entity, params object[] par)
    {

    }

    public void UpdateState(EntityBase entity, params object[] par)
    {
        // If there is no target, the else branch at the end sends the entity back to Move.
        Transform tragetEntity = SingleMono<BattleManage>.Instance.GetTragetEntity(entity);
        if (tragetEntity != null)
        {
            // While a skill dash is moving the controller, the chase step is skipped so the two
            // motions do not add up.
            if (!entity.contorller.skillMove)
            {
                entity.contorller.transform.position = Vector3.MoveTowards(entity.contorller.transform.position, tragetEntity.position, Time.deltaTime * entity.contorller.MoveSpeed);
            }

            // The unit vector toward the target also becomes the skill direction.
            entity.contorller.moveDir = tragetEntity.position - entity.contorller.transform.position;
            entity.contorller.moveDir = entity.contorller.moveDir.normalized;
            entity.contorller.skillDir = entity.contorller.moveDir;

            if (index == 0)
            {
                // A negative countdown means the dash was already released, and the else branch
                // then waits for it to finish.
                if (curSkillIndex >= 0)
                {
                    curSkillIndex -= Time.deltaTime;
                    // The charge is released when the countdown runs out, or earlier if energy
                    // reaches zero.
                    if (curSkillIndex <= 0 || entity.contorller.Energy <= 0)
                    {
                        //使用技能
                        float t = skillIndex * 0.5f - curSkillIndex;
                        // t is the charge time actually spent, and count is how many whole
                        // half-seconds it holds, capped at 3. Example: skillIndex 2 with energy
                        // gone at curSkillIndex 0.3 gives t = 0.7, count 1, speed 5 and time 0.5.
                        int count = (int)(t / 0.5f);

                        if (count > 3) count = 3;

                        int speed = count * 5;
                        float time = 0.5f;

                        // Under half a second of charge gives a weak dash (speed 2 over 0.2 s). A
                        // full charge (count 3) lasts 1 s, and anything in between lasts 0.5 s.
                        if (count <= 0)
                        {
                            speed = 2;
                            time = 0.2f;
                        }

                        if (count >= 3)
                        {
                            time = 1f;
                        }
                        //move
                        if (entity.contorller.isSkill1Down)
                        {
                            // Dash speed is speed / time: count 0 gives 2 / 0.2 = 10, count 1
                            // gives 5 / 0.5 = 10, count 2 gives 10 / 0.5 = 20, count 3 gives 15 /
                            // 1 = 15.
                            entity.contorller.setSkillMove(true, (speed / time));
                        }

                        entity.contorller.SetSkill1Energy(false);

                        // This one-shot timer fires after time * 500 ms, half of time. It ends the
                        // dash and asks for Move with true, which makes Move roll its SetMove at
                        // once.
                        GameStart.Instance.peTimer.AddTimeTask((int id) =>
                        {
                            entity.contorller.setSkillMove(false, 0);
                            entity.stateMgr.ChangeStatus(entity, AniState.Move, true);

                        }, time * 500, PETimeUnit.Millisecond, 1);
                        // Setting -1 keeps the release from firing again on later frames.
                        curSkillIndex = -1;

                    }

                    if (entity.contorller.Energy <= 0)
                    {
                        entity.contorller.SetSkill1Energy(false);
                    }

                }
                else
                {
                    // After the release, the state waits until skillMove clears before it returns
                    // to Move itself.
                    if (!entity.contorller.skillMove)
                        entity.stateMgr.ChangeStatus(entity, AniState.Move, true);
                }
            }
            else
            {
                skillTime -= Time.deltaTime;
                if (!entity.contorller.isRos)
                {
                    // Skill 1 is switched on only when an enemy has entered the skill-attack list
                    // during this state and energy is above 50. It is switched off once m_AttackGo
                    // is empty.
                    if (entity.contorller.m_EnemySkillAttackList.Count > 0 && entity.contorller.Energy > 50)
                    {
                        entity.UseSkill1(true);
                    }
                }
                else if (entity.contorller.isRos && entity.contorller.m_AttackGo.Count <= 0)
                {
                    entity.UseSkill1(false);
                }
                // After 5 seconds, skill 1 is forced off and the state hands back to Move.
                if (skillTime <= 0)
                {
                    entity.UseSkill1(false);
                    entity.stateMgr.ChangeStatus(entity, AniState.Move);
                }
            }

        }
        else
        {
            entity.stateMgr.ChangeStatus(entity, AniState.Move);
        }

    }
}
