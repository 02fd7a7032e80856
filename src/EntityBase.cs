/*
 * Pairs an entity's state machine with its controller and forwards skill-1 and defense requests to
 * SetRos and SetDefense.
 */
using UnityEngine;
public class EntityBase
{
    public StateMgr stateMgr;
    public BaseContorller contorller;
    public string Name;
    public void UseSkill1(bool isRos)
    {
        contorller.SetRos(isRos);
    }
    public void UseDefense(bool isDefense)
    {
        contorller.SetDefense(isDefense);
    }
}
