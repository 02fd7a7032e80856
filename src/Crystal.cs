/*
 * Drives a dropped crystal. SetVluome sets its value and sprite, and SetMove flings it to a point
 * inside the battle bounds over moveTime seconds. After that, Update homes a non-player crystal
 * onto its controller. Reaching the controller, or CollisionPlayer, pays the value once, and
 * ResetGo returns the object to the pool that matches isPlayer.
 */
using UnityEngine;

public class Crystal : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public CircleCollider2D circleCollider;
    public float speed = 1;
    public float moveTime = 1;
    private int vluome;
    private Vector2 traget;
    private Vector2 dir;
    private float curSpeed;
    private bool isMove;
    public bool isPlayer;
    private int number;
    private BaseContorller playerTarget;
    TrailRenderer trailRenderer;
    private void Awake()
    {
        gameObject.transform.parent = GameStart.Instance.transform;
        trailRenderer = transform.GetComponentInChildren<TrailRenderer>();
        circleCollider = transform.GetComponent<CircleCollider2D>();
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
        // curSpeed keeps the starting speed so ResetGo can undo the changes that SetMove and
        // arrival make.
        curSpeed = speed;
    }

    private void Update()
    {
        if (isMove)
        {
            transform.Translate(dir * Time.deltaTime * speed);
            // Arriving within 0.2 units ends the fling and sets speed to a fixed 3 for the homing
            // phase.
            if (Vector2.Distance(transform.position, traget) < 0.2f)
            {
                isMove = false;
                speed = 3;
            }
        }

        if (!isPlayer && !isMove && playerTarget != null)
        {
            transform.position = Vector2.MoveTowards(transform.position, playerTarget.transform.position, moveTime * Time.deltaTime * speed);
            if (Vector2.Distance(transform.position, playerTarget.transform.position) < 0.1f)
            {
                ContorllerAddVlueme();
                ResetGo();
            }
        }
    }

    public void SetMove(bool isMove, Vector2 dir, BaseContorller trs, bool isShow = false, float Speed = 1)
    {
        trailRenderer.Clear();
        speed *= Speed;
        circleCollider.enabled = false;
        this.isMove = isMove;
        // The parameter dir is the destination point; it is clamped to the BattleManage bounds
        // before the unit direction is derived from it.
        dir.x = Mathf.Clamp(dir.x, SingleMono<BattleManage>.Instance.minX, SingleMono<BattleManage>.Instance.maxX);
        dir.y = Mathf.Clamp(dir.y, SingleMono<BattleManage>.Instance.minY, SingleMono<BattleManage>.Instance.maxY);
        traget = dir;
        this.dir = (dir - new Vector2(transform.position.x, transform.position.y)).normalized;
        var distance = Vector2.Distance(dir, transform.position);
        // Speed is chosen so the fling lasts moveTime; for example, a target 2 units away with
        // moveTime 1 gives speed 2.
        speed =(distance / moveTime);
        playerTarget = trs;
        // A one-shot timer after moveTime seconds enables the collider only when isShow is true;
        // otherwise the collider stays disabled.
        GameStart.Instance.peTimer.AddTimeTask((int id) =>
       {
           if (isShow)
           {
               circleCollider.enabled = true;
           }
       }, moveTime * 1000, PETimeUnit.Millisecond, 1);
    }

    public void SetVluome(int value)
    {
        spriteRenderer.sprite = SingleMono<ResMgr>.Instance.LoadSprite("Image/Crystal/" + SingleMono<BattleManage>.Instance.mapIndex, false);
        vluome = value;
        number = GameStart.Instance.CyCount;
        GameStart.Instance.CyCount++;
    }

    public void ContorllerAddVlueme()
    {
        // Zeroing vluome makes the payout happen at most once, even if both homing and collision
        // reach it.
        if (vluome > 0 && playerTarget != null)
        {
            playerTarget.AddVolume(vluome);
            vluome = 0;
        }
    }

    public void SetPlayerPos(BaseContorller playerTarget)
    {
        isMove = false;
        speed = 3;
        this.playerTarget = playerTarget;
    }

    public void ResetGo()
    {
        speed = curSpeed;
        playerTarget = null;
        gameObject.SetActive(false);
        trailRenderer.Clear();
        circleCollider.enabled = false;
        // Player crystals are removed through PoolCreateMgr, and all others go back to the crystal
        // pool that CreateCrystal allocates from.
        if (isPlayer)
        {
            SingleMono<PoolCreateMgr>.Instance.RemovePlayerCrystal(gameObject);
        }
        else
        {
            SingleMono<PoolMgr>.Instance.m_CrystalPool.Recyle(gameObject);
        }
    }

    public void CollisionPlayer(BaseContorller contorller)
    {
        if (vluome > 0)
        {
            contorller.AddVolume(vluome);
            vluome = 0;
        }
        ResetGo();
    }
}
