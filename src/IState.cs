/*
 * State contract in which each step receives the entity and optional extra arguments: enter,
 * process, per-update and exit.
 */
using UnityEngine;

public interface IState
{
    void Enter(EntityBase entity, params object[] par);
    void Process(EntityBase entity, params object[] par);
    void UpdateState(EntityBase entity, params object[] par);
    void Exit(EntityBase entity, params object[] par);
}
