/*
 * Keeps the camera centered on a player object every frame. If no target was assigned, Start takes
 * the battle's player controller as the target.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    
    public GameObject playerGo
    {
        get { return m_playerGo; }
        set { m_playerGo = value; }
    }
    public GameObject m_playerGo;

    public float maxPosX = 11.15f;
    public float maxPosY = 14.5f;
    public float minPosX = -11.15f;
    public float minPosY = -15.4f;

    public float StartmaxPosX = 0;
    public float StartmaxPosY = 0;
    public float StartminPosX = 0;
    public float StartminPosY = 0;

    // Use this for initialization
    void Start()
    {
        // Each null check guards the next access, so a scene with no battle manager or player
        // leaves the camera still.
        if (playerGo == null && SingleMono<BattleManage>.Instance != null && SingleMono<BattleManage>.Instance.playerContorller != null)
        {
            playerGo = SingleMono<BattleManage>.Instance.playerContorller.gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (playerGo != null)
        {
            Vector3 targetPos = playerGo.transform.position;
            // Only x and y follow the player, and the camera stays at z -10.
            targetPos.z = -10f;
            transform.position = targetPos;
        }
    }
}
