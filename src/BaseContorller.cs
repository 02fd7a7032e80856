/*
 * Runs one round body in a 2D battle: movement, a spinning blade, a dash strike, a shield, energy,
 * and a Volume value that acts as health and also drives scale, speed and score. Unity's
 * FixedUpdate handles placement, movement, spin and scale easing, while the public OnUpdate runs
 * the attack-tick, energy and kill-streak timers whenever other code calls it. Trigger callbacks
 * keep m_AttackGo and m_SkillDownList matched to overlapping objects tagged Constans.TagEnemyOBJ
 * or Constans.TagEnemy, and damage then flows through ReduceVolume or DefenseAttack. Those two
 * methods drop crystals and, when Volume reaches zero, recycle the object to a pool, credit the
 * killer and post a kill message. Any runtime type other than exactly EnemyContorller is treated
 * as the player and gets camera, sound and shake effects. StartContorller must run before play to
 * set speeds and energy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BaseContorller : MonoBehaviour
{
    //检测近战是否攻击的事件
    private OnCheckAttack m_CheckAttackEvent;

    /// <summary>
    /// Passed to BattleManage.RemoveController on death; StartContorller also resets its
    /// stateMgr.curAniState.
    /// </summary>
    public EntityBase m_entityBase;

    private Transform trs_Dir;

    /// <summary>
    /// Name shown in the kill messages built by ReduceVolume and DefenseAttack.
    /// </summary>
    public string UserName;

    bool isDefense = false;

    /// <summary>
    /// Raising defense primes attackTime, so the first energy-draining tick comes attackIndex
    /// seconds later, and shows the shield. Dropping it primes addHpTime so regeneration resumes.
    /// The setter has no guard; SetDefense skips repeats and refuses while spinning.
    /// </summary>
    public bool IsDefense
    {
        get { return isDefense; }
        set
        {
            if (value)
            {
                attackTime = attackIndex;
                sprite_Shield.gameObject.SetActive(true);
            }
            else
            {
                addHpTime = addHpIndex;
                sprite_Shield.gameObject.SetActive(false);
            }
            isDefense = value;
        }
    }

    bool isAttackDefense = false;

    bool IsAttackDefense
    {
        get { return isAttackDefense; }
        // A true value is ignored while already true. In this class it is set only by
        // DefenseAttack, and only on EnemyContorller.
        set { if (isAttackDefense && value) return; isAttackDefense = value; }
    }
    //玩家可激活技能
    private int m_Energy = 100;
    /// <summary>
    /// Regeneration cap in OnUpdate. StartContorller resets it to 100, adds gameData.AddEnegy for
    /// non-enemy types, then fills Energy to it.
    /// </summary>
    public float MaxEnergy = 100;
    /// <summary>
    /// Storing exactly 0 ends the Skill1 charge and drops defense first. Drain steps by 1, so it
    /// lands on 0. At 0 each later tick passes 0 again, which repeats this check.
    /// </summary>
    public int Energy
    {
        get { return m_Energy; }
        set 
        {
            if (value == 0)
            {
                if (isSkill1Down)
                {
                    SetSkill1Energy(false);
                }
                if (IsDefense)
                {
                    SetDefense(false);
                }
            }

            m_Energy = value; 
        }
    }

    //当前体积
    private int m_Volume = 100;
    //体积改变
    public int Volume
    {
        // Below 100 the scale is set directly as 0.5 + Volume*0.005, so 60 gives 0.8; at 100 and
        // above only UpdateVolumeScale sizes the body. Any new high is copied into MaxVolume,
        // which GetExp scores.
        get { return m_Volume; }
        set 
        { 
            m_Volume = value;
            if (m_Volume < 100)
            {
                transform.localScale = Vector3.one * 0.5f + Vector3.one * (m_Volume * 0.005f);
            }
            if (value > MaxVolume)
            {
                MaxVolume = value;
            }
        }
    }

    //敌对类型
    public EnemyType m_EnemyType;
    //最大值
    public int MaxVolume;
    //击杀计数
    private int m_KillCount;
    /// <summary>
    /// KillCount is the lifetime total. curKillCount is the current streak, which resets after
    /// KillTimeIndex seconds without a kill. maxKillCount is the best streak, worth 50 points each
    /// in GetExp.
    /// </summary>
    public int maxKillCount;
    private int curKillCount;

    public int KillCount
    {
        get { return m_KillCount; }
        set { m_KillCount = value; }
    }

    //收集道具数量
    private int m_PropKillCount;

    /// <summary>
    /// Raised through AddPropKillCount; each one adds 5 points in GetExp.
    /// </summary>
    public int PropKillCount
    {
        get { return m_PropKillCount; }
        set { m_PropKillCount = value; }
    }


    //超过多久没有击杀数则清0
    //击杀计数多久算失效 5s
    private float KillTimeIndex = 5f;
    /// <summary>
    /// Refilled to KillTimeIndex (5 s) by AddKillCount. When UpdateKillTime runs it down to 0,
    /// curKillCount resets.
    /// </summary>
    private float killCountTime = 0f;
    //移动方向
    private Vector2 _moveDir = Vector2.zero;

    /// <summary>
    /// 移动方向
    /// </summary>
    public Vector2 moveDir
    {
        get { return _moveDir; }
        // For non-enemy types, a zero direction stops the spin before raising defense, because
        // SetDefense does nothing while isRos is true. A non-zero direction asks to spin and drops
        // defense. SetMove applies the same switch to EnemyContorller.
        set 
        {
            _moveDir = value;

            if (value != Vector2.zero)
            {
                if (GetType() != typeof(EnemyContorller))
                {
                    SetRos(true);
                    SetDefense(false);
                }
            }
            else
            {
                if (GetType() != typeof(EnemyContorller))
                {
                    SetRos(false);
                    SetDefense(true);
                }
            }
        }
    }

    //可移动速度
    private float moveSpeed = 2.0f;
    //最大速度
    private float maxMoveSpeed;
    //当前速度
    private float curMoveSpeed;

    public float MoveSpeed
    {
        // Base speed is tripled while charging Skill1 and forced to 0 while defending, and defense
        // wins. A base of 2 returns 6 when charging and 0 when shielded. The setter writes only
        // the base.
        get
        {
            float movSpeed = moveSpeed;

            if (isSkill1Down)
            {
                movSpeed *= 3f;
            }
            if (IsDefense)
            {
                movSpeed = 0f;
            }

            return movSpeed;
        }
        set { moveSpeed = value; }
    }

    //旋转技能
    private bool m_IsRos;

    public bool isRos
    {
        get { return m_IsRos; }
        // Enabling primes attackTime, so the first blade hit lands attackIndex seconds after the
        // spin starts. Go through SetRos, which also wires m_CheckAttackEvent and clears targets.
        set
        {
            if (value)
            {
                attackTime = attackIndex;
            }
            m_IsRos = value;
        }
    }

    //Skill1能量激活
    private bool m_IsSkill1Down;

    public bool isSkill1Down
    {
        get { return m_IsSkill1Down; }
        // Ending the charge primes regeneration and resets the HP panel's charge display to level
        // 0.
        set 
        {
            if (value == false)
            {
                addHpTime = addHpIndex;
                SingleMono<UIManager>.Instance.m_HPPanel.SetHPItem(this, 0);
            }

            m_IsSkill1Down = value; 
        }
    }

    //冲刺技能
    public bool skillMove = false;
    /// <summary>
    /// Units per second set by setSkillMove. While skillMove is true, UpdateSkillMove moves the
    /// body along skillDir and UpdateMove does nothing.
    /// </summary>
    private float skillSpeed;

    /// <summary>
    /// Dash heading. SetMove updates it only with non-zero input while not dashing, and
    /// setSkillMove turns a zero value into up.
    /// </summary>
    public Vector2 skillDir = Vector2.zero;

    //旋转刀速度
    public float rosSpeed = 10f;

    //旋转移动相关
    float attackTime = 0f;
    /// <summary>
    /// Seconds between blade hits or energy drains; attackTime counts down to it and must be primed
    /// above 0 by a setter, or no tick ever fires.
    /// </summary>
    float attackIndex = 0.1f;
    float addHpTime = 0f;
    /// <summary>
    /// Regeneration period: each tick adds 2 energy, about 20 per second, against a drain of about
    /// 10 per second.
    /// </summary>
    float addHpIndex = 0.1f;

    /// <summary>
    /// rectTransform is the HP bar placed by UpdateHPItem with these pixel offsets; enemyPointTrs
    /// is the edge arrow placed by UpdateEnemyPoint.
    /// </summary>
    public Transform rectTransform;
    public Transform enemyPointTrs;
    public float xOffset;
    public float yOffset;

    //可进行伤害的对象
    public List<GameObject> m_AttackGo = new List<GameObject>();
    /// <summary>
    /// m_AttackGo holds current blade or dash targets. In this class the two enemy lists below are
    /// only ever cleared, and m_SkillDownList records every tagged object in range.
    /// </summary>
    public List<GameObject> m_EnemyAttackList = new List<GameObject>();
    public List<GameObject> m_EnemySkillAttackList = new List<GameObject>();
    public List<GameObject> m_SkillDownList = new List<GameObject>();

    /// <summary>
    /// sprite_Out spins with the blade and its sprite bounds size the body in GetMaxScale;
    /// sprite_Shield is visible only while defending.
    /// </summary>
    SpriteRenderer sprite_Out, sprite_Inner, sprite_Shield;

    float dirDis = 1f;
    /// <summary>
    /// Blade damage per tick as a fraction of own Volume, truncated: Volume 300 deals 15.
    /// </summary>
    float damageValue = 0.05f;
    /// <summary>
    /// Needs child objects named Dir, img_Out, img_Inner and Shield. Transform.Find returns null
    /// for a missing one, and the chained calls then throw.
    /// </summary>
    private void Awake()
    {
        trs_Dir = transform.Find("Dir");
        trs_Dir.gameObject.SetActive(false);
        sprite_Out = transform.Find("img_Out").GetComponent<SpriteRenderer>();
        sprite_Inner = transform.Find("img_Inner").GetComponent<SpriteRenderer>();
        sprite_Shield = transform.Find("Shield").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime gives the fixed step, so every motion here advances per
    /// physics step. UpdateMove and UpdateSkillMove exclude each other through skillMove.
    /// </summary>
    private void FixedUpdate()
    {
        if (!gameObject.activeSelf)
            return; 
        
        UpdateEnemyPoint();
        UpdateHPItem();
        UpdateMove();
        UpdateRos();

        UpdateSkillMove();

        UpdateVolumeScale();

        // For non-enemy types, key L adds 1000 Volume, N takes 500 from this body with the first
        // BattleManage entity as attacker, and M applies a 500 rebound to it from that same
        // entity.
        if (GetType() != typeof(EnemyContorller))
        {
            if (Input.GetKeyDown(KeyCode.L))
            {
                AddVolume(1000);
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                ReduceVolume(500, SingleMono<BattleManage>.Instance.m_EntityBaseList[0].contorller);
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                DefenseAttack(SingleMono<BattleManage>.Instance.m_EntityBaseList[0].contorller, 500);
            }
        }
    }

    /// <summary>
    /// SetVolumeScale sets the target; UpdateVolumeScale eases curScaleValue toward it, and the
    /// body's scale is 1 + curScaleValue.
    /// </summary>
    float targetScaleValue;
    float curScaleValue;

    /// <summary>
    /// Seconds since the Skill1 charge began. Each 0.5 s adds a level, capped at 3, and the level
    /// sets dash damage in AddSkillAttackList.
    /// </summary>
    float skillDownTime;

    /// <summary>
    /// Not a Unity message, so it runs only when other code calls it. Attack ticks and the charge
    /// level run only while spinning, charging or defending; regeneration runs only when neither
    /// charging nor defending.
    /// </summary>
    public void OnUpdate()
    {
        if (!gameObject.activeSelf)
            return;

        UpdateKillTime();

        if (isRos || isSkill1Down || IsDefense)
        {
            if (attackTime > 0)
            {
                attackTime -= Time.deltaTime;
                if (attackTime <= 0)
                {
                    attackTime = attackIndex;
                    if (m_CheckAttackEvent != null)
                    {
                        m_CheckAttackEvent();
                    }
                    //蓄力和防御消耗能量
                    if (isSkill1Down || IsDefense)
                    {
                        // Charging and defending drain 1 energy per tick. Once at 0, the call
                        // passes 0, which rewrites 0 and again cancels charge and defense.
                        SetEnergy(Energy > 0 ? -1 : 0);
                    }
                }
            }

            if (isSkill1Down)
            {
                // The charge level is floor(skillDownTime/0.5), and the panel updates only when it
                // changes. Going from 0.49 s to 0.51 s moves it from 0 to 1; past 1.5 s it stays
                // shown as 3.
                int beforeTime = (int)(skillDownTime / 0.5f);

                skillDownTime += Time.deltaTime;

                if (beforeTime != (int)(skillDownTime / 0.5f))
                {
                    beforeTime = (int)(skillDownTime / 0.5f);
                    if (beforeTime > 3)
                    {
                        beforeTime = 3;
                    }
                    SingleMono<UIManager>.Instance.m_HPPanel.SetHPItem(this, beforeTime);
                }
            }
        }
        //能量增加
        if (!IsDefense && !isSkill1Down && Energy < MaxEnergy)
        {
            if (addHpTime > 0)
            {
                addHpTime -= Time.deltaTime;
                if (addHpTime <= 0)
                {
                    addHpTime = addHpIndex;
                    SetEnergy(2);
                }
            }
        }
    }

    //默认技能 碰撞检测
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Enter and Stay both run every add step; Contains checks keep entries unique. Because
        // ReduceVolume removes a victim from its attacker's m_AttackGo, a controller still in
        // contact is added again on the next Stay.
        AddAttackList(other.gameObject);

        AddSkillAttackList(other.gameObject);

        OnTrgEnter2D(other);

        AddSkillDownList(other.gameObject);

        PickupCrystal(other.gameObject);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        AddAttackList(other.gameObject);

        AddSkillAttackList(other.gameObject);

        AddSkillDownList(other.gameObject);

        OnTrgStay2D(other);


        PickupCrystal(other.gameObject);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // RemveAttackList and RemoveSkillAttackList both act on the same m_AttackGo.
        RemveAttackList(other.gameObject);

        RemoveSkillAttackList(other.gameObject);

        RemoveSkillDownList(other.gameObject);

        OnTrgExit2D(other);
    }

    /// <summary>
    /// Empty hooks for derived controllers, called from inside the matching trigger callback.
    /// </summary>
    protected virtual void OnTrgEnter2D(Collider2D other) { }
    protected virtual void OnTrgStay2D(Collider2D other) { }
    protected virtual void OnTrgExit2D(Collider2D other) { }


    //添加攻击对象 - 近战
    private void AddAttackList(GameObject go)
    {
        // Targets are only collected while spinning. The tag test leaves this body out, so it
        // never adds itself.
        if (m_AttackGo.Contains(go) == false && isRos)
        {
            if (go.activeSelf == false)
            {
                RemveAttackList(go);
            }

            if (go.tag == Constans.TagEnemyOBJ || (go.tag == Constans.TagEnemy && go != gameObject))
            {
                m_AttackGo.Add(go);
            }
        }
    }

    //移除攻击对象 - 近战
    public void RemveAttackList(GameObject go)
    {
        if (m_AttackGo.Contains(go))
        {
            m_AttackGo.Remove(go);
        }
    }
    //添加攻击对象 - 技能
    private void AddSkillAttackList(GameObject go)
    {
        // Damage is dealt at the moment a target is added during a dash. Since blade and dash
        // share m_AttackGo, a target already listed is not struck.
        if (m_AttackGo.Contains(go) == false && skillMove)
        {
            if (go.activeSelf == false)
            { return; }

            if (go.tag == Constans.TagEnemyOBJ || (go.tag == Constans.TagEnemy && go != gameObject))
            {
                m_AttackGo.Add(go);

                int attackValue = 0;

                // The charge level picks the share of own Volume: 0→5%, 1→10%, 2→25%, 3→50%,
                // truncated. At Volume 400 and level 2, the hit is 100.
                int curValue = (int)(skillDownTime / 0.5f);
                if (curValue > 3)
                {
                    curValue = 3;
                }

                switch (curValue)
                {
                    case 0:
                        attackValue = (int)(Volume * 0.05);
                        break;
                    case 1:
                        attackValue = (int)(Volume * 0.1);
                        break;
                    case 2:
                        attackValue = (int)(Volume * 0.25);
                        break;
                    case 3:
                        attackValue = (int)(Volume * 0.5);
                        break;
                }

                bool isHit = false;

                if (go.tag == Constans.TagEnemyOBJ)
                {
                    EnemyObj enemyObj = go.GetComponent<EnemyObj>();
                    isHit = enemyObj.DamageHP(attackValue, this);
                }
                else if (go.tag == Constans.TagEnemy)
                {
                    BaseContorller contorller = go.GetComponent<BaseContorller>();
                    // A defending target rebounds the hit onto this body and takes only
                    // attackValue*DefenseEnemy itself. isHit stays false, so the dash ends.
                    if (contorller.IsDefense == true)
                    {
                        Debug.Log("自己受到伤害");
                        DefenseAttack(contorller, attackValue);
                        contorller.ReduceVolume((int)(attackValue * GameStart.Instance.DefenseEnemy), this);
                    }
                    else
                    {
                        isHit = contorller.ReduceVolume(attackValue, this);
                    }
                }

                // The dash continues only after a hit that reports true; for controllers,
                // ReduceVolume returns true only on a kill.
                if (isHit == false)
                {
                    setSkillMove(false, 0);
                }
            }
        }
    }
    //移除攻击对象 - 技能
    private void RemoveSkillAttackList(GameObject go)
    {
        if (m_AttackGo.Contains(go))
        {
            m_AttackGo.Remove(go);
        }
    }

    //添加技能1 - 伤害buf
    private void AddSkillDownList(GameObject go)
    {
        if (m_SkillDownList.Contains(go) == false)
        {
            if (go.activeSelf == false)
            { return; }

            if (go.tag == Constans.TagEnemyOBJ || (go.tag == Constans.TagEnemy && go != gameObject))
            {
                m_SkillDownList.Add(go);
            }
        }
    }
    //移除技能1 - 伤害buf
    private void RemoveSkillDownList(GameObject go)
    {
        if (m_SkillDownList.Contains(go))
        {
            m_SkillDownList.Remove(go);
        }
    }

    //玩家移动方向
    public void SetMove(Vector2 dir)
    {
        // A zero input clears isMove and returns before touching skillDir, so the dash keeps the
        // last non-zero heading.
        moveDir = dir;

        if (GetType() == typeof(EnemyContorller))
        {
            if (dir == Vector2.zero)
            {
                SetRos(false);
                SetDefense(true);
            }
            else
            {
                SetRos(true);
                SetDefense(false);
            }
        }

        if (dir == Vector2.zero)
        {
            isMove = false;
            return;
        }

        isMove = true;
        //冲刺状态下不能改变方向
        if (skillMove == false || dir == Vector2.zero)
        {
            skillDir = dir;
        }
    }

    private bool isMove = false;

    //移动赋值
    private void UpdateMove()
    {
        if (skillMove)
        {
            return;
        }

        if (isMove)
        {
            // Translate uses the object's own axes by default.
            transform.Translate(moveDir * Time.deltaTime * MoveSpeed);
        }
    }

    //设置旋转刀
    public void SetRos(bool isRos)
    {
        // Refused while defending, which makes spin and defense exclusive together with
        // SetDefense.
        if (IsDefense == true)
        {
            return;
        }

        if (this.isRos == isRos)
            return;

        this.isRos = isRos;

        // Stopping clears targets, primes regeneration and unsubscribes. Starting assigns the
        // handler with =, so the event then holds only OnCheckRosAttack.
        if (!isRos)
        {
            addHpTime = addHpIndex;
            m_AttackGo.Clear();
            m_CheckAttackEvent -= OnCheckRosAttack;
        }
        else
        {
            m_CheckAttackEvent = OnCheckRosAttack;
        }
    }

    public void UpdateRos()
    {
        if (isRos)
        {
            // Only the outer sprite turns, by rosSpeed degrees per second; at 10 a full turn takes
            // 36 s.
            sprite_Out.transform.Rotate(new Vector3(0, 0, 1) * Time.deltaTime * rosSpeed);
        }
    }

    //计算旋转刀造成的伤害
    public void OnCheckRosAttack()
    {
        // Hits every active listed target once per tick. At Volume 19 the damage truncates to 0;
        // ReduceVolume raises that to 1 for controllers, but objects tagged TagEnemyOBJ receive 0.
        if (m_AttackGo.Count > 0)
        {
            int attackValue = (int)(Volume * damageValue);
            bool isPlayAtkSound = false;
            // The loop walks backwards with a bounds check because ReduceVolume removes each
            // victim from this very list during the loop.
            for (int i = m_AttackGo.Count - 1; i >= 0 && i < m_AttackGo.Count; i--)
            {
                if (m_AttackGo[i].activeSelf == false)
                    continue;
                if (m_AttackGo[i].tag == Constans.TagEnemyOBJ)
                {
                    EnemyObj enemyObj = m_AttackGo[i].GetComponent<EnemyObj>();
                    enemyObj.DamageHP(attackValue, this);
                }
                else if (m_AttackGo[i].tag == Constans.TagEnemy)
                {
                    isPlayAtkSound = true;
                    BaseContorller contorller = m_AttackGo[i].GetComponent<BaseContorller>();
                    if (contorller.IsDefense == true)
                    {
                        Debug.Log("自己受到伤害");
                        DefenseAttack(contorller, attackValue);
                        contorller.ReduceVolume((int)(attackValue * GameStart.Instance.DefenseEnemy), this);
                    }
                    else
                    {
                        contorller.ReduceVolume(attackValue, this);
                    }
                }
            }
            // The attack sound plays only for the player and only when a controller was struck.
            if (isPlayAtkSound == true)
            {
                if (GetType() != typeof(EnemyContorller))
                {
                    SingleMono<AudioMgr>.Instance.PlayUI(Constans.AttackAudio);
                }
            }
        }
    }
    //设置技能1
    public void setSkillMove(bool isMove, float speed)
    {
        // Starting a dash stops the spin, and SetRos(false) also clears m_AttackGo. Stopping
        // clears the list so the next dash can hit the same targets again.
        skillMove = isMove;
        skillSpeed = speed;

        if (skillDir == Vector2.zero)
        {
            skillDir = Vector2.up;
        }

        if (isMove == false)
        {
            m_AttackGo.Clear();
        }
        else
        {
            SetRos(false);
        }
    }
    //冲刺技能移动
    private void UpdateSkillMove()
    {
        if (skillMove)
        {
            transform.Translate(skillDir * Time.deltaTime * skillSpeed);
        }
    }
    //激活防守状态
    public void SetDefense(bool isDefense)
    {
        // Refused while spinning; repeated values are ignored so the IsDefense setter does not
        // re-prime timers.
        if (isRos == true)
        {
            return;
        }
        if (isDefense == IsDefense)
        { return; }
        IsDefense = isDefense;
    }
    //计算能量
    public void SetEnergy(int count = 1)
    {
        // count may be negative. The HP panel is refreshed after every change.
        Energy += count;
        SingleMono<UIManager>.Instance.m_HPPanel.SetHPItem(this);
    }
    //计算血条位置
    public void UpdateHPItem()
    {
        if (rectTransform != null)
        {
            // Screen pixel position plus offsets; the bar is hidden once the body's centre leaves
            // the screen.
            Vector2 tempPos = Camera.main.WorldToScreenPoint(transform.position);
            rectTransform.position = tempPos + new Vector2(xOffset, yOffset);

            if (tempPos.x > Screen.width || tempPos.x < 0 || tempPos.y > Screen.height || tempPos.y < 0)
            {
                rectTransform.gameObject.SetActive(false);
            }
            else
            {
                rectTransform.gameObject.SetActive(true);
            }
        }
    }
    //计算指引箭头指向
    public void UpdateEnemyPoint()
    {
        if (enemyPointTrs != null && gameObject.activeSelf)
        {
            Vector2 tempPos = Camera.main.WorldToScreenPoint(transform.position);

            Vector2 tempVec = tempPos;

            // The arrow is clamped to the screen edge and then pulled 20 px inward. On a 1920-wide
            // screen, x = -300 becomes 0 and then 20.
            tempPos.x = Mathf.Clamp(tempPos.x, 0, Screen.width);
            tempPos.y = Mathf.Clamp(tempPos.y, 0, Screen.height);

            if (tempPos.x <= 0)
            {
                tempPos += new Vector2(20f, 0);
            }
            else if (tempPos.x >= Screen.width)
            {
                tempPos += new Vector2(-20f, 0);
            }

            if (tempPos.y >= Screen.height)
            {
                tempPos += new Vector2(0, -20f);
            }
            else if (tempPos.y <= 0)
            {
                tempPos += new Vector2(0, 20f);
            }

            enemyPointTrs.position = tempPos;

            // The arrow shows only when the body is on or beyond a screen edge.
            if (tempVec.x >= Screen.width || tempVec.x <= 0 || tempVec.y >= Screen.height || tempVec.y <= 0)
            {
                enemyPointTrs.gameObject.SetActive(true);
            }
            else
            {
                enemyPointTrs.gameObject.SetActive(false);
            }
        }
    }
    //激活技能
    public bool SetSkill1Energy(bool isDown)
    {
        // Returns true only when the charge state actually changed. Starting resets skillDownTime
        // and primes attackTime for energy drain.
        if (isRos)
        {
            return false;
        }
        if (isSkill1Down == isDown)
        {
            return false;
        }
        isSkill1Down = isDown;

        if (isDown)
        {
            skillDownTime = 0;
            attackTime = attackIndex;
        }
        return true;
    }

    //增加体积
    public void AddVolume(float value)
    {
        // EnemyType.Two gains are multiplied by EnemyTwoMin while larger than the player and by
        // EnemyTwoAddCount otherwise, truncating to whole units.
        if (m_EnemyType == EnemyType.Two)
        {
            if (Volume > SingleMono<BattleManage>.Instance.playerContorller.Volume)
            {
                value = (int)(value * GameStart.Instance.EnemyTwoMin);
            }
            else
            {
                value = (int)(value * GameStart.Instance.EnemyTwoAddCount);
            }
        }

        // Above GameStart's MaxVolume, gains are scaled again: 10 with a MaxVolumeRatio of 0.5
        // adds 5.
        if (Volume > GameStart.Instance.MaxVolume)
        {
            value *= GameStart.Instance.MaxVolumeRatio;
        }
        Volume += (int)value;
        SetVolumeScale();
    }
    //减少体积
    public bool ReduceVolume(int value, BaseContorller enemyContorller)
    {
        if (GetType() != typeof(EnemyContorller))
        {
            GameStart.Instance.ClickShake();
        }

        if (isDefense)
        {
            if (GetType() != typeof(EnemyContorller))
            {
                SingleMono<AudioMgr>.Instance.PlayUI(Constans.DefenseAudio);
            }
        }
        if (value < 1)
        {
            value = 1;
        }

        Volume -= value;
        SetVolumeScale();

        enemyContorller.RemveAttackList(gameObject);

        if (m_Volume <= 0)
        {
            // The text shows the Volume actually left before the hit: Volume 30 hit by 50 drops to
            // -20 and shows 30. The crystals still carry the full 50.
            SingleMono<BattleManage>.Instance.CreateHPText(value - Mathf.Abs(Volume), GetAttackPos(enemyContorller));

            Vector2 scale = GetMaxScale();
            CreateCrystal(transform.position, scale, value);
            RecyleGameObj();
            // The kill is credited before the message is built, so the appended KillCount already
            // includes it.
            enemyContorller.AddKillCount(1);
            SingleMono<BattleManage>.Instance.m_DeadList.Add(this);
            SingleMono<BattleManage>.Instance.RemoveController(m_entityBase);
            if (GetType() != typeof(EnemyContorller))
            {
                SingleMono<AudioMgr>.Instance.PlayUI(Constans.DeadAudio);
                SingleMono<BattleManage>.Instance.StopGameOver();
            }
            SingleMono<PoolCreateMgr>.Instance.CreateContorllerDead(transform.position, transform.localScale);
            string killInfo = "<color=#" + GameStart.Instance.GetColor32() + ">" + enemyContorller.UserName + "</color>\n<size=50>击杀</size>\n<color=#" + GameStart.Instance.GetColor32() + ">" + UserName + "</color>";
            if (enemyContorller.GetType() != typeof(EnemyContorller))
            {
                killInfo = killInfo + ",连续击杀X" + enemyContorller.KillCount;
            }
            AddKillInfo(killInfo);
            return true;
        }
        else
        {
            SingleMono<BattleManage>.Instance.CreateHPText(value, GetAttackPos(enemyContorller));
            Vector2 scale = GetMaxScale();
            CreateCrystal(transform.position, scale, value);
            return false;
        }

    }

    //激活防守 反弹
    public void DefenseAttack(BaseContorller attackContorller, int value)
    {
        if (GetType() != typeof(EnemyContorller))
        {
            GameStart.Instance.ClickShake();
        }
        value *= GameStart.Instance.DefenseCount;
        if (GetType() == typeof(EnemyContorller) && IsAttackDefense == false)
        {
            IsAttackDefense = true;
        }
        Vector2 scale = attackContorller.GetMaxScale();
        // Crystals spawn at the contact point on the defender before the minimum-1 clamp, so a
        // rebound of 0 drops none.
        CreateCrystal(GetAttackPos(attackContorller), scale, value);

        if (value < 1)
        {
            value = 1;
        }
        Volume -= value;
        SetVolumeScale();
        if (m_Volume <= 0)
        {
            SingleMono<BattleManage>.Instance.CreateHPText(value - Mathf.Abs(Volume), transform.position);
            RecyleGameObj();
            attackContorller.AddKillCount(1);
            SingleMono<BattleManage>.Instance.m_DeadList.Add(this);
            SingleMono<BattleManage>.Instance.RemoveController(m_entityBase);
            if (GetType() != typeof(EnemyContorller))
            {
                SingleMono<AudioMgr>.Instance.PlayUI(Constans.DeadAudio);
                SingleMono<BattleManage>.Instance.StopGameOver();
            }
            string killInfo = attackContorller.UserName + "\n<size=50>击杀</size>\n" + UserName;
            if (attackContorller.GetType() != typeof(EnemyContorller))
            {
                killInfo = killInfo + ",连续击杀X" + attackContorller.KillCount;
            }
            AddKillInfo(killInfo);
        }
        else
        {
            // Unlike ReduceVolume, the surviving case shows a negative number.
            SingleMono<BattleManage>.Instance.CreateHPText(-value, transform.position);
        }
    }

    //产生水晶
    private void CreateCrystal(Vector3 pos, Vector2 scale, int value)
    {
        // The value is split into full crystals of maxCrystalCount plus a remainder: 25 with a
        // limit of 10 gives two 10s and one 5. A value of 0 makes none.
        int maxValue = value / GameStart.Instance.maxCrystalCount;
        int oldValue = value % GameStart.Instance.maxCrystalCount;

        if (maxValue > 0)
        {
            for (int i = 0; i < maxValue; i++)
            {
                SingleCreateCrystal(pos, scale, GameStart.Instance.maxCrystalCount);
            }
        }

        if (oldValue > 0)
        {
            SingleCreateCrystal(pos, scale, oldValue);
        }
    }

    /// <summary>
    /// Takes a pooled crystal, turns its collider off before it moves, and sends it 1 to 1.5
    /// half-extents away on each axis. The side on each axis is picked by a 50% draw, since
    /// Random.Range(0, 2) returns 0 or 1.
    /// </summary>
    public void SingleCreateCrystal(Vector3 pos, Vector2 scale, int value)
    {
        GameObject crystalGo = SingleMono<PoolCreateMgr>.Instance.CreatePlayerCrystal().gameObject;
        crystalGo.transform.position = pos;
        Crystal crystal = crystalGo.GetComponent<Crystal>();
        if (crystal.circleCollider != null)
        {
            crystal.circleCollider.enabled = false;
        }
        crystal.SetVluome(value);
        crystalGo.SetActive(true);
        float tarX = Random.Range(pos.x + scale.x, pos.x + scale.x * 1.5f);
        if (Random.Range(0, 2) == 1)
        {
            tarX = Random.Range(pos.x - scale.x, pos.x - scale.x * 1.5f);
        }
        float tarY = Random.Range(pos.y + scale.y, pos.y + scale.y * 1.5f);
        if (Random.Range(0, 2) == 1)
        {
            tarY = Random.Range(pos.y - scale.y, pos.y - scale.y * 1.5f);
        }
        Vector2 target = new Vector2(tarX, tarY);
        crystal.SetMove(true, target, null, true, 2f);
    }

    //获取模型最大缩放尺寸
    public Vector2 GetMaxScale()
    {
        // Half of the outer sprite's size times local scale: a 2-unit sprite at scale 1.5 gives
        // 1.5.
        float x = sprite_Out.sprite.bounds.size.x * transform.localScale.x / 2;
        float y = sprite_Out.sprite.bounds.size.y * transform.localScale.y / 2;
        return new Vector2(x, y);
    }

    public void RecyleGameObj()
    {
        // The pool is chosen by exact runtime type. For other types, text is also appended to
        // GameStart.txt_Error. The body is moved under GameStart's map and reset.
        if (GetType() == typeof(EnemyContorller))
        {
            SingleMono<PoolMgr>.Instance.m_EnemyPool.Recyle(gameObject);
        }
        else
        {
            SingleMono<PoolMgr>.Instance.m_PlayerPool.Recyle(gameObject);
            GameStart.Instance.txt_Error.text += "重置PlayerController";
        }
        transform.parent = GameStart.Instance.m_Map;
        ResetContorller();
    }

    //吃星星
    public void PickupCrystal(GameObject go)
    {
        // Crystals are collected only while moving under input.
        if (go.tag == "Crystal" && isMove == true)
        {
            Crystal crystal = go.GetComponent<Crystal>();
            crystal.CollisionPlayer(this);
        }
    }

    //根据当前体积改变缩放大小
    public void SetVolumeScale()
    {
        // Above 100, the target grows by Constans.AddScale per unit of Volume. Speed drops by
        // Constans.RemoveSpeed per unit from maxMoveSpeed, and a speed of 0 or below becomes 1
        // unless defending. At or below 100, the full maxMoveSpeed applies.
        float tempValue = 0f;
        if (Volume - 100 > 0)
        {
            tempValue = (Volume - 100) * (Constans.AddScale);
        }
        else
        {
            tempValue = Volume / 100;
        }

        targetScaleValue = tempValue;

        if (Volume - 100 > 0)
        {
            curMoveSpeed = maxMoveSpeed - ((Volume - 100) * (Constans.RemoveSpeed));
            MoveSpeed = curMoveSpeed;
            if (MoveSpeed <= 0 && IsDefense == false)
            {
                MoveSpeed = 1;
            }
        }
        else
        {
            MoveSpeed = maxMoveSpeed;
        }
    }

    public void UpdateVolumeScale()
    {
        // Each step moves by AddScale, or by AddScale*((Volume-100)/10) with integer division when
        // more than 0.5 behind; Volume 250 multiplies by 15. The clamp checks only cur > target,
        // so any shrink lands on the target in one step.
        if (curScaleValue != targetScaleValue)
        {
            float changeScale = Constans.AddScale;
            float temp = targetScaleValue - curScaleValue;
            if (temp > 0.5f)
            {
                changeScale *= (Volume - 100) / 10;
            }

            if (temp < 0)
            {
                changeScale = -changeScale;
            }

            curScaleValue += changeScale;

            if (curScaleValue > targetScaleValue)
            {
                curScaleValue = targetScaleValue;
            }
            transform.localScale = curScaleValue * Vector3.one + Vector3.one;

            if (rectTransform != null)
            {
                rectTransform.localScale = (0.7f + curScaleValue / 5f) * Vector3.one;
            }

            // Enemy bodies stop here; only the player changes the camera.
            if (GetType() == typeof(EnemyContorller))
            {
                return;
            }

            // The camera zooms out as the player grows, and follow bounds shrink by curScaleValue,
            // with x scaled by half the aspect ratio plus 1: on a 16:9 screen that factor is about
            // 1.889.
            Camera.main.orthographicSize = Constans.CameraScale + curScaleValue * GameStart.Instance.CameraScaleCount;
            dirDis = 1f + curScaleValue;

            FollowCamera followCamera = Camera.main.GetComponent<FollowCamera>();
            float cameraHalfX = (float)Screen.width / (float)Screen.height / 2;
            float vScale = cameraHalfX + 1;
            followCamera.maxPosX = followCamera.StartmaxPosX - curScaleValue * vScale;
            followCamera.maxPosY = followCamera.StartmaxPosY - curScaleValue;
            followCamera.minPosX = followCamera.StartminPosX + curScaleValue * vScale;
            followCamera.minPosY = followCamera.StartminPosY + curScaleValue;
        }
    }

    //基础重置
    public void StartContorller()
    {
        transform.localScale = Vector3.one;
        Volume = 100;
        KillCount = 0;
        maxKillCount = 0;
        curKillCount = 0;
        PropKillCount = 0;
        m_AttackGo.Clear();
        killCountTime = 0;

        m_EnemyAttackList.Clear();
        m_EnemySkillAttackList.Clear();

        skillDownTime = 0;
        targetScaleValue = 0;
        curKillCount = 0;
        MaxVolume = 100;
        MoveSpeed = GameStart.Instance.Speed;
        MaxEnergy = 100;

        SetRos(false);
        SetSkill1Energy(false);
        SetMove(Vector2.zero);
        if (m_entityBase != null && m_entityBase.stateMgr != null)
        {
            m_entityBase.stateMgr.curAniState = AniState.None;
        }

        if (GetType() != typeof(EnemyContorller))
        {
            moveSpeed += (GameStart.Instance.gameData.AddSpeed * 0.01f) * moveSpeed;
            MaxEnergy = MaxEnergy + GameStart.Instance.gameData.AddEnegy;
        }

        maxMoveSpeed = moveSpeed;
        curMoveSpeed = moveSpeed;

        Energy = (int)MaxEnergy;
    }

    //状态重置
    public void ResetContorller()
    {
        // Called from RecyleGameObj. It drops the HP bar and clears every target list, and returns
        // the edge arrow through the pool manager.
        SingleMono<UIManager>.Instance.m_HPPanel.RemoveHPItem(this);
        transform.localScale = Vector3.one;
        m_SkillDownList.Clear();
        m_AttackGo.Clear();

        m_EnemyAttackList.Clear();
        m_EnemySkillAttackList.Clear();

        //防止移除DeadEffect
        if (enemyPointTrs != null)
        {
            SingleMono<PoolCreateMgr>.Instance.DestroyEnemyPointGo(enemyPointTrs.gameObject);
        }
    }

    /// <summary>
    /// Adds to both the total and the streak and restarts the 5 s window. Player kills also add to
    /// gameData.AllKillCount.
    /// </summary>
    public void AddKillCount(int value = 1)
    {
        KillCount += value;

        curKillCount += value;
        //是否处于连续击杀内
        
        killCountTime = KillTimeIndex;

        if (curKillCount > maxKillCount)
        {
            maxKillCount = curKillCount;
        }

        if (GetType() != typeof(EnemyContorller))
        {
            GameStart.Instance.gameData.AllKillCount += value;
        }
    }

    //核算连续击杀
    public void UpdateKillTime()
    {
        // Only runs while a streak is open; reaching 0 ends the streak but keeps maxKillCount.
        if (killCountTime > 0 && curKillCount > 0)
        {
            killCountTime -= Time.deltaTime;
            if (killCountTime <= 0)
            {
                curKillCount = 0;
            }
        }
    }

    public void AddPropKillCount(int value = 1)
    {
        PropKillCount += value;
    }

    //获取分数
    public int GetExp()
    {
        // MaxVolume 1000, 3 props and a best streak of 2 give 55 + 15 + 100 = 170.
        return (int)(MaxVolume * 0.055f) + PropKillCount * 5 + maxKillCount * 50;
    }

    //获取攻击位置
    public delegate void OnCheckAttack();

    public Vector3 GetAttackPos(BaseContorller enemyContorller)
    {
        // Clamps this body's offset to the other's half-extents, giving the nearest point on its
        // box. With this body at (5,0), the other at (0,0) and half-extents (1,1), the result is
        // (1,0).
        Vector2 dis = enemyContorller.GetMaxScale();
        Vector3 hitPoint = transform.position - enemyContorller.transform.position;
        hitPoint.x = Mathf.Clamp(hitPoint.x, -dis.x, dis.x);
        hitPoint.y = Mathf.Clamp(hitPoint.y, -dis.y, dis.y);

        return enemyContorller.transform.position + hitPoint;
    }
    //产生死亡特效
    public void CreateColEffect(Vector3 targetPos)
    {
        Vector3 dirVec = transform.position - targetPos;

        // Vector3.Angle is unsigned, so the sign comes from x and 180 is then taken off. A source
        // directly above the target gives -180.
        float angle = Vector3.Angle(Vector3.up, dirVec.normalized);

        if (dirVec.x > 0)
        {
            angle = -angle;
        }
        angle -= 180;

        Vector3 scale = transform.localScale;
        SingleMono<PoolCreateMgr>.Instance.CreateColEffect(targetPos, angle, scale);
    }
    //设置内外图标
    public void SetOutInnitSprite(Sprite outSprite, Sprite innterSprite)
    {
        // The outer sprite also sets the size used by GetMaxScale and crystal scatter.
        sprite_Out.sprite = outSprite;
        sprite_Inner.sprite = innterSprite;
    }

    public void AddKillInfo(string info)
    {
        SingleMono<UIManager>.Instance.m_TipsPanel.AddInfo(info);
    }

    //检测当前是否有水晶
    public Transform CheckCrystal()
    {
        // Returns any one collider on layer 9 within 10 units, not necessarily the nearest, or
        // null if there is none.
        Collider2D tempCol = Physics2D.OverlapCircle(transform.position, 10, 1 << 9);
        if (tempCol != null)
        {
            return tempCol.transform;
        }
        return null;
    }

    //检测当前是否有道具
    public Transform CheckProp()
    {
        // Picks the nearest collider on layer 10 within 10 units. The first entry seeds the
        // distance, and null comes back when nothing overlaps.
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 10f, 1 << 10);

        Transform recTrs = null;
        float tempDis = 0f;
        for (int i = 0; i < cols.Length; i++)
        {
            float tempCheckDis = Vector3.Distance(cols[i].transform.position, transform.position);
            if (tempDis == 0)
            {
                tempDis = tempCheckDis;
                recTrs = cols[i].transform;
            }

            if (tempCheckDis < tempDis)
            {
                tempDis = tempCheckDis;
                recTrs = cols[i].transform;
            }
        }

        return recTrs;
    }
}
