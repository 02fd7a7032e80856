/*
 * Gives a breakable prop hit points and a volume from its type's tier and takes damage from
 * controllers. When it dies, it splits its volume into crystals flung to random points on its
 * sprite and returns itself to a pool. Awake builds the data and calls InitPool, which also
 * measures the sprite half-extents used to place hit effects, damage numbers and crystal targets.
 * Hits that leave it alive flash an attack material briefly.
 */
using System;
using UnityEngine;

/// <summary>
/// These are mutable per-prop stats; the HP and Volume properties read and write this object
/// directly.
/// </summary>
public class CommonData
{
    public int hp;
    public int volume;
}

public class EnemyObj : MonoBehaviour
{
    public EnemyObjType type;
    protected CommonData data;
    int startHP = 50;
    Material selfMal;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// These are half the scaled sprite width and height, so clamping an offset to ±m_MaxX and
    /// ±m_MaxY keeps it inside the sprite's box.
    /// </summary>
    public float m_MaxX ;
    public float m_MaxY;
    protected int HP { get { return data.hp; } set { data.hp = value; } }
    protected int Volume { get { return data.volume; } set { data.volume = value; } }

    private void Awake()
    {
        data = new CommonData();
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
        InitPool();
    }

    /// <summary>
    /// Resets hp and volume from GameStart: Prop4–6 and Prop10–11 use the Two values, Prop12–13 use
    /// the Three values, and all others use the One values. A type outside the switch gets 0 for
    /// both.
    /// </summary>
    public virtual void InitPool()
    {
        // Keeps the original material so that SetSelfMal can restore it after the hit flash.
        selfMal = spriteRenderer.material;
        m_MaxX = spriteRenderer.sprite.bounds.size.x * transform.localScale.x / 2;
        m_MaxY = spriteRenderer.sprite.bounds.size.y * transform.localScale.y / 2;
        int hp=0;int volume=0;
        switch (type)
        {
            case EnemyObjType.Prop0:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop1:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop2:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop3:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop4:
                hp = GameStart.Instance.TwoHp;
                volume = GameStart.Instance.TwoVolume;
                break;
            case EnemyObjType.Prop5:
                hp = GameStart.Instance.TwoHp;
                volume = GameStart.Instance.TwoVolume;
                break;
            case EnemyObjType.Prop6:
                hp = GameStart.Instance.TwoHp;
                volume = GameStart.Instance.TwoVolume;
                break;
            case EnemyObjType.Prop7:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop8:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop9:
                hp = GameStart.Instance.OneHp;
                volume = GameStart.Instance.OneVolume;
                break;
            case EnemyObjType.Prop10:
                hp = GameStart.Instance.TwoHp;
                volume = GameStart.Instance.TwoVolume;
                break;
            case EnemyObjType.Prop11:
                hp = GameStart.Instance.TwoHp;
                volume = GameStart.Instance.TwoVolume;
                break;
            case EnemyObjType.Prop12:
                hp = GameStart.Instance.ThreeHp;
                volume = GameStart.Instance.ThreeVolume;
                break;
            case EnemyObjType.Prop13:
                hp = GameStart.Instance.ThreeHp;
                volume = GameStart.Instance.ThreeVolume;
                break;
        }
        data.hp = hp;
        data.volume = volume;
    }

    public virtual void EndPool()
    {
        gameObject.SetActive(false);
    }



    /// <summary>
    /// 伤害
    /// </summary>
    /// <param name="value"></param>
    /// <param name="contorller"></param>
    /// <returns></returns>
    public virtual bool DamageHP( int value, BaseContorller contorller)
    {
        // Every hit removes at least 1 HP, so zero or negative damage still counts.
        if (value < 1)
        {
            value = 1;
        }
        HP -= value;
        // The offset toward the attacker is clamped to the sprite box; an attacker 5 units right
        // of a prop with m_MaxX 1 places the effect 1 unit right of centre.
        var hitPoint = contorller.transform.position - transform.position;
        hitPoint.x = Mathf.Clamp(hitPoint.x, -m_MaxX, m_MaxX);
        hitPoint.y = Mathf.Clamp(hitPoint.y, -m_MaxY, m_MaxY);
        contorller.CreateColEffect(transform.position + hitPoint);
        if (HP <= 0)
        {
            // The number shown is only the HP actually removed: with 3 HP left, a hit of 10 makes
            // HP -7, and 10 - 7 = 3 is shown.
            ShowHpText(contorller, value - Mathf.Abs(HP));
            // On death, the attacker stops targeting this prop, crystals drop from the current
            // position, the prop goes into the Prop0 or box pool, the kill is counted, and then
            // the death effect spawns.
            contorller.RemveAttackList(gameObject);
            CreateEnemyCrystal(contorller);
            switch (type)
            {
                case EnemyObjType.Prop0:
                    SingleMono<PoolMgr>.Instance.m_ShuPool.Recyle(gameObject);
                    break;
                default:
                    SingleMono<PoolMgr>.Instance.m_BoxPool.Recyle(gameObject);
                    break;
            }
            contorller.AddPropKillCount(1);
            SingleMono<PoolCreateMgr>.Instance.CreatePropDead(transform.position);
            return true;
        }
        else
        {
            SetAttakeMal();
            ShowHpText(contorller, value);
        }
        return false;
    }

    public void ShowHpText(BaseContorller contorller,int value)
    {
        // Damage numbers appear unless the attacker's exact type is EnemyContorller; subclasses of
        // it still show them.
        if (contorller.GetType() != typeof(EnemyContorller))
        {
            var hitPoint = contorller.transform.position - transform.position;
            hitPoint.x = Mathf.Clamp(hitPoint.x, -m_MaxX, m_MaxX);
            hitPoint.y = Mathf.Clamp(hitPoint.y, -m_MaxY, m_MaxY);
            SingleMono<BattleManage>.Instance.CreateHPText(value, transform.position + hitPoint);
        }
    }

    protected void SetAttakeMal()
    {
        spriteRenderer.material = SingleMono<BattleManage>.Instance.attackMal;
        // Invoke calls SetSelfMal by name after 0.05 seconds, so that method must keep its name.
        Invoke("SetSelfMal", 0.05f);
    }

    void SetSelfMal()
    {
        spriteRenderer.material = selfMal;
    }

    protected void CreateEnemyCrystal(BaseContorller contorller)
    {
        // Splits the volume into crystals of 100 plus one remainder crystal; for example, 250
        // gives two of 100 and one of 50, and 200 gives exactly two.
        var yuShu = Volume % 100;
        var value = Volume / 100;
        for (int i = 0; i < value; i++)
        {
            CreateCrystal(contorller, 100);
        }
        if (yuShu != 0)
        {
            CreateCrystal(contorller, yuShu);
        }
    }

    void CreateCrystal(BaseContorller contorller, int value)
    {
        var go = SingleMono<PoolMgr>.Instance.m_CrystalPool.Allocate();
        go.transform.position = transform.position;
        go.SetActive(true);
        Crystal crystal = go.GetComponent<Crystal>();
        crystal.SetVluome(value);
        // The target is a random point within the sprite's box around the prop; SetMove then
        // clamps it to the battle bounds.
        var dir = new Vector2(UnityEngine.Random.Range(transform.position.x + m_MaxX, transform.position.x - m_MaxX),
            UnityEngine.Random.Range(transform.position.y + m_MaxY, transform.position.y - m_MaxY));
        // With isShow left false, the collider is never re-enabled, so this crystal reaches the
        // killer through Update's homing when isPlayer is false.
        crystal.SetMove(true, dir, contorller);
    }
}
