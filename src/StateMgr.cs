/*
 * Finite state machine. Init registers one instance per AniState, and ChangeStatus calls Exit on
 * the current state and then Enter and Process on the new one. Update calls UpdateState on the
 * current state every frame.
 */
using UnityEngine;
using System.Collections.Generic;
public class StateMgr : MonoBehaviour
{
    public AniState curAniState;
    public string Name;
    /// <summary>
    /// State objects are created once in Init and reused, so fields such as AttackState's timers
    /// keep their values between entries.
    /// </summary>
    Dictionary<AniState, IState> fsm = new Dictionary<AniState, IState>();
    EntityBase entityBase;
    public void Init()
    {
        fsm.Add(AniState.Move, new Move());
        fsm.Add(AniState.AttackState, new AttackState());
        fsm.Add(AniState.EnemyMoveState, new EnemyMoveState());
        fsm.Add(AniState.EnemyAI, new EnemyAI());
    }
    IState curState;

    public void ChangeStatus(EntityBase entity, AniState targetstate, params object[] par)
    {
        // A request for the state that is already current is ignored.
        if (curAniState == targetstate) return;

        if (fsm.ContainsKey(targetstate))
        {
            // None means no state has been entered yet, so there is nothing to exit.
            if (curAniState != AniState.None)
                fsm[curAniState].Exit(entity, par);
            entityBase = entity;
            curState = fsm[targetstate];
            fsm[targetstate].Enter(entity, par);
            fsm[targetstate].Process(entity, par);
            // curAniState changes only after Enter and Process, so a ChangeStatus call made from
            // inside Enter still sees the previous state.
            curAniState = targetstate;

        }
    }

    private void Update()
    {
        if (curAniState != AniState.None)
        {
            // UpdateState receives no extra arguments, and entityBase is the entity from the last
            // successful change.
            curState.UpdateState(entityBase);
        }
    }

}
