/*
 * Applies a controller's hit to this enemy, showing an impact effect and damage text. On death it
 * returns itself to a pool chosen by its type and spawns drops.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EnemyObjOne : EnemyObj
{
    private int index = 50;
    private int attackValue = 20;

    public override bool DamageHP(int value, BaseContorller contorller)
    {
        // Damage never goes below 1, so a 0 or negative hit still costs one HP.
        if (value < 1)
        {
            value = 1;
        }

        this.HP -= value;
        Vector3 dir = contorller.transform.position - this.transform.position;
        // The effect sits toward the attacker, with the offset clamped per axis. For example, an
        // attacker 5 units to the right with m_MaxX of 1 puts the effect 1 unit to the right.
        dir.x = Mathf.Clamp(dir.x, -m_MaxX, m_MaxX);
        dir.y = Mathf.Clamp(dir.y, -m_MaxY, m_MaxY);
        contorller.CreateColEffect(this.transform.position + dir);
        if (this.HP <= 0)
        {
            this.ShowHpText(contorller, value);
            contorller.RemveAttackList(this.gameObject);
            CreateEnemyCrystal(contorller);
            switch (type)
            {
                case EnemyObjType.Shu:
                    SingleMono<PoolMgr>.Instance.m_ShuPool.Recyle(this.gameObject);
                    break;
                default:
                    SingleMono<PoolMgr>.Instance.m_BoxPool.Recyle(this.gameObject);
                    break;
            }
            SingleMono<PoolCreateMgr>.Instance.CreatePropDead(transform.position);
            return true;
        }
        this.ShowHpText(contorller, value);
        SetAttakeMal();
        return false;
    }
}
