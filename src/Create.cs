/*
 * Builds the battlefield at runtime: CreateMap picks a random ground style and background tint,
 * lays pooled ground tiles row by row, rings them with pooled walls, then GenerateProp scatters
 * obstacles and sets the FollowCamera limits. Placed objects go under one new "Prent" parent and
 * into m_CreatGoList, which Save writes as JSON for LoadMap to read back. CreateMap must run
 * first, as it alone creates the parent, the list and the save path. BattleManage receives the map
 * index, the play-area bounds and the object lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class Create : MonoBehaviour
{
    public int rowCount = 10;//行数
    public int columnCount = 10;//列数

    public int index = 0;
    /// 每个方格的宽
    public float m_IndexX = 0.3f;
    public float m_IndexY = 0.28f;
    private float m_CurX;
    private float m_CurY;
    private Transform m_PrentGo;
    private List<GameObject> m_CreatGoList;
    private string toPath;
    private GameObject EnemyObjPrefab;

    /// <summary>
    /// 数据刷新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 创建地图
    /// </summary>
    public  void CreateMap()
    {
        SingleMono<BattleManage>.Instance.WallCount = 0;
        // Random.Range with ints excludes the upper bound, so with GroundDCount at 2 the index is
        // 0 or 1, matching the two cases below.
        SingleMono<BattleManage>.Instance.mapIndex = UnityEngine.Random.Range(0, Constans.GroundDCount);
        // Only r, g and b are set, so alpha stays 0, and an index outside 0 and 1 leaves the
        // colour all zero.
        Color32 color32=new Color32();
        switch (SingleMono<BattleManage>.Instance.mapIndex)
        {
            case 0:
                color32.r = 150;
                color32.g = 171;
                color32.b = 4;
                break;
            case 1:
                color32.r = 89;
                color32.g = 102;
                color32.b = 113;
                break;
            
        }
        Camera.main.backgroundColor=color32;
        m_PrentGo = new GameObject("Prent").transform;
        m_PrentGo.parent = GameStart.Instance.m_Map;
        m_CreatGoList = new List<GameObject>();
        toPath = Application.dataPath + "/Resources/Json/MapData";
        // Play-area bounds are half the grid extent pulled inward by fixed margins, with maxY
        // using a larger 3.5 margin.
        SingleMono<BattleManage>.Instance.minX = (-(rowCount * m_IndexX) / 2) + 2;
        SingleMono<BattleManage>.Instance.minY = (-(columnCount * m_IndexY) / 2) + 2;
        SingleMono<BattleManage>.Instance.maxX =  rowCount * m_IndexX / 2 - 2;
        SingleMono<BattleManage>.Instance.maxY =  columnCount * m_IndexY/ 2 - 3.5f;
        // With the default 10 by 10 grid and 0.3 step the cursor starts at -2.0, and since X is
        // advanced before each tile the first one lands at -1.7.
        m_CurX = -(rowCount * m_IndexX) / 2 - 0.5f;
        m_CurY = -(columnCount * m_IndexY) / 2;
        // i counts down while Y rises, so i == rowCount is the bottom row; j counts down while X
        // rises, so j == columnCount is the leftmost cell.
        for (int i = rowCount; i > 0; i--)
        {
            for (int j = columnCount; j > 0; j--)
            {
                m_CurX += m_IndexX;
                CreateGround(m_CurX, m_CurY);
                // Walls go only on border cells: odd i and odd j get one offset down-left by 0.5,
                // while even cells of the bottom row or left column get one offset up-right, as at
                // the corner i = 10, j = 10.
                if (i == 1 || i == rowCount || j == 1 || j == columnCount)
                {
                    if (i% 2 == 1 && j% 2 == 1)
                    {
                        CreateShu(m_CurX - 0.5f, m_CurY - 0.5f);
                      
                        
                    }
                    else if (i == rowCount && j % 2 == 0)
                    {
                        CreateShu(m_CurX + 0.5f, m_CurY + 0.5f);
                     }
                    else if (j == columnCount&& i% 2 == 0)
                    {
                        CreateShu(m_CurX + 0.5f, m_CurY + 0.5f);
                    }
                    
                }

            }
            m_CurX = -(rowCount * m_IndexX) / 2 - 0.5f;
            m_CurY += m_IndexY;
        }
        SingleMono<UIManager>.Instance.m_LoadingPanel.SetPrg(0.9f);
        GenerateProp();

        SingleMono<UIManager>.Instance.m_LoadingPanel.SetPrg(0.95f);
    }

    /// <summary>
    /// 加载地图
    /// </summary>
    void LoadMap()
    {
        // Each posList entry, written "x|y", pairs with the prefab Prefab/ plus nameList[i];
        // posList drives the loop, so nameList must be at least as long.
        TextAsset textAsset = Resources.Load("Json/MapData/MapJson") as TextAsset;
        CreateEntity entity = JsonMapper.ToObject<CreateEntity>(textAsset.text);
        for (int i = 0; i < entity.posList.Count; i++)
        {
            var go_temp = Resources.Load("Prefab/" + entity.nameList[i]) as GameObject;
            var go = UnityEngine.Object.Instantiate(go_temp);
            go.name = entity.nameList[i];
            go.transform.parent = m_PrentGo;
            string[] pos = entity.posList[i].ToString().Split('|');
            Vector2 pos_vector = new Vector2(float.Parse(pos[0]), float.Parse(pos[1]));
            go.transform.position = pos_vector;
            m_CreatGoList.Add(go);
        }
    }

    /// <summary>
    /// 创建地面
    /// </summary>
    void CreateGround(float m_CurX, float m_CurY)
    {
        GameObject ground = SingleMono<PoolMgr>.Instance.m_GroundPool.Allocate();
        Ground ground1 = ground.GetComponent<Ground>();
        ground1.Show(SingleMono<BattleManage>.Instance.mapIndex);
        CreateGameObject(ground, m_CurX, m_CurY); 
        SingleMono<BattleManage>.Instance.CreateGrass(ground.transform.position);
        // Pooled tiles may already be listed, so they are only added once.
        if (!SingleMono<BattleManage>.Instance.m_GroundList.Contains(ground))
        {
            SingleMono<BattleManage>.Instance.m_GroundList.Add(ground);
        }
        ground.SetActive(true);
    }
    void CreateShu(float m_CurX, float m_CurY)
    {   
        var shu = SingleMono<PoolMgr>.Instance.m_ShuPool.Allocate();
        shu.SetActive(true);
        CreateGameObject(shu, m_CurX, m_CurY); 
        SingleMono<BattleManage>.Instance.SetSpriteLayer(shu);
        shu.GetComponent<Wall>().Show();
        SingleMono<BattleManage>.Instance.m_ShuList.Add(shu);
    }
    void CreateGameObject(GameObject go,float m_CurX, float m_CurY)
    {
        go.transform.position = new Vector3(m_CurX, m_CurY);
        // Name is the grid coordinate, each cast to int truncating toward zero, e.g. X -1.7 / 0.3
        // ≈ -5.67 gives -5.
        go.name = $"{(int) (m_CurX / m_IndexX)},{(int) (m_CurY / m_IndexY)}";
        go.transform.parent = m_PrentGo;
        m_CreatGoList.Add(go);
       
    }
    
   
    
    
    /// <summary>
    /// 保存
    /// </summary>
    void Save()
    {
        CreateEntity createEntity = new CreateEntity();
        List<string> poslist = new List<string>();
        List<string> namelist = new List<string>();
        foreach (GameObject item in m_CreatGoList)
        {
            if (item != null)
            {
                poslist.Add($"{item.transform.position.x}|{item.transform.position.y}");
                // LoadMap loads this sprite name as a prefab name, so the two must match.
                namelist.Add(item.GetComponent<SpriteRenderer>().sprite.name);
            }
        }
        createEntity.nameList = namelist;
        createEntity.posList = poslist;
        string str = JsonMapper.ToJson(createEntity);
        if (!Directory.Exists(toPath))
        {
            Directory.CreateDirectory(toPath);
        }
        FileStream fs = new FileStream(toPath + "/MapJson.txt", FileMode.Create, FileAccess.ReadWrite);
        StreamWriter sw = new StreamWriter(fs);
        sw.Write(str);
        sw.Close();
    }

    /// <summary>
    /// 删除
    /// </summary>
    void Delect()
    {
        if (Directory.Exists(toPath))
        {
            Directory.Delete(toPath, true);
        }
    }

    public void GenerateProp()
    {
        var land = new MoenenGames.FleckMapGenerator.FleckMap()
            {Bump = 0.5f, maxAltitude = 4, threshold = 1, iteration = 1,edge = 0};
        // The obstacle grid is four cells smaller per side count, e.g. 6 by 6 on a 10 by 10 map,
        // spawned from the Shu prefab.
        land.Generate(rowCount-4, columnCount-4, null);
        EnemyObjPrefab = land.SpawnToScene(null, SingleMono<ResMgr>.Instance.GetPrefab(Constans.ShuPath, false), null);
        FollowCamera camera = Camera.main.GetComponent<FollowCamera>();
        Vector2 center =
            Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)); //方法将像素坐标转换为世界坐标
        // The top-right corner point subtracted from the camera position is minus the half view
        // size, so each limit is half the integer grid count (11 gives 5) pulled in by it: 5 minus
        // a 3 unit half width allows -2 to 2.
        center = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y) - center;
        camera.maxPosX = rowCount / 2 + center.x;
        camera.maxPosY = columnCount / 2 + center.y - 0.5f;
        camera.minPosX = -rowCount / 2 - center.x;
        camera.minPosY = -columnCount / 2 - center.y - 0.5f;
        camera.StartmaxPosX = rowCount / 2 + center.x;
        camera.StartmaxPosY = columnCount / 2 + center.y - 0.5f;
        camera.StartminPosX = -rowCount / 2 - center.x;
        camera.StartminPosY = -columnCount / 2 - center.y - 0.5f;
        GameStart.Instance.txt_Error.text += "：AI准备行动";
        for (int i = 0; i < Constans.PropCount; i++)
        {
            Vector3 pos = RandomPos();
            CreateGameObject(SingleMono<BattleManage>.Instance.RandomCreateProp(UnityEngine.Random.Range(1, 4)), pos.x, pos.y);
        }
        SingleMono<BattleManage>.Instance.CreatePlayer(RandomPos());
        for (int i = 0; i < GameStart.Instance.EnemyCount; i++)
        {
            SingleMono<BattleManage>.Instance.CreateEnemy(RandomPos());
        }
        foreach (EntityBase entity in SingleMono<BattleManage>.Instance.m_EntityBaseList)
        {
            SingleMono<BattleManage>.Instance.CreateHPItem(entity.contorller);
        }
        GameStart.Instance.txt_Error.text += "：AI开始行动";
    }

    /// <summary>
    /// 战斗区域内的随机位置
    /// </summary>
    Vector3 RandomPos()
    {
        return new Vector3(UnityEngine.Random.Range(SingleMono<BattleManage>.Instance.minX, SingleMono<BattleManage>.Instance.maxX), UnityEngine.Random.Range(SingleMono<BattleManage>.Instance.minY, SingleMono<BattleManage>.Instance.maxY));
    }
}
