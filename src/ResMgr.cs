/*
 * Loads assets from Resources and keeps lookup caches for prefabs, sprites and audio clips by
 * path, cloth (skin) records by path, and a surname list for random names. Init parses the cloth
 * table and the name table once. GetPrefab, LoadSprite and LoadAudioClip check their cache first,
 * load on a miss, and cache the result only when asked. GetAllTask parses a task table into new
 * Task objects without keeping them, leaving the list to the caller.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class ResMgr : SingleMono<ResMgr>
{
    /// <summary>
    /// Created lazily on the first cached GetPrefab call, so it stays null until then and every
    /// lookup checks for null first.
    /// </summary>
    private Dictionary<string, GameObject> m_PrfabGo;
    //存储图片信息
    private Dictionary<string, Sprite> m_SpriteList;

    /// <summary>
    /// Keyed by each cloth's Path value, while GetCloth searches by ID, so both should be distinct
    /// per record; a repeated path makes Add throw while loading.
    /// </summary>
    public Dictionary<string, Cloth> m_ClothDic = new Dictionary<string, Cloth>();

    public Dictionary<string, AudioClip> audioClipList = new Dictionary<string, AudioClip>();
    public override void Init()
    {
        base.Init();

        // Both tables load here, and GetCloth and GetName rely on them being loaded.
        LoadCloth("Xml/Cloth");
        InitName("Xml/rdname");
    }
    //加载皮肤配置表
    public void LoadCloth(string path)
    {

        TextAsset ta = Resources.Load<TextAsset>(path);
        if (!ta)
        {
            Debug.LogError("没找到文件");
            return;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(ta.text);
        // Each child of root is one record; only elements with an ID attribute are kept, and their
        // named child elements fill one Cloth, with unknown names ignored by the switch.
        XmlNodeList ItemList = doc.SelectSingleNode("root").ChildNodes;

        for (int i = 0; i < ItemList.Count; i++)
        {
            XmlElement itemNode = ItemList[i] as XmlElement;
            if (itemNode.GetAttributeNode("ID") == null)
                continue;
            int id = Convert.ToInt32(itemNode.GetAttributeNode("ID").InnerText);

            Cloth cloth =new Cloth();
            cloth.ID = id;
            foreach (XmlElement node in itemNode.ChildNodes)
            {

                switch (node.Name)
                {
                    case "SelectType":
                        // Enum.Parse throws if the text matches no SelectType name, which stops
                        // the whole load; the Rarity case behaves the same way.
                        cloth.selectType = (SelectType)System.Enum.Parse(typeof(SelectType), node.InnerText);
                        break;
                    case "Name":
                        cloth.name = node.InnerText;
                        break;
                    case "Coin":
                        cloth.coin = System.Convert.ToInt32(node.InnerText);
                        break;
                    case "Diamond":
                        cloth.diamond = System.Convert.ToInt32(node.InnerText);
                        break;
                    case "Path":
                        cloth.path =node.InnerText;
                        break;
                    case "Rarity":
                        cloth.rarity= (Rarity)System.Enum.Parse(typeof(Rarity), node.InnerText);
                        break;
                    case "ShopName":
                        cloth.shopName=node.InnerText;
                        break;
                }
            }
            m_ClothDic.Add(cloth.path, cloth);
        }
    }
    public Cloth GetCloth(int id) {
        // Linear scan over all loaded cloths, returning the first with a matching ID, or null if
        // none matches.
        foreach (var cloth in m_ClothDic.Values)
        {
            if (id == cloth.ID) {
                return cloth;
            }
        }
        return null;
    }

    public GameObject GetPrefab(string path, bool isCache = false)
    {
        GameObject go = null;
        // A cache hit returns the stored prefab even when isCache is false on this call.
        if (m_PrfabGo != null && m_PrfabGo.ContainsKey(path))
        {
            go = m_PrfabGo[path];
        }
        else {
            // Resources.Load returns null for a missing path, and with isCache that null is stored
            // too, so later calls get null from the cache without retrying.
            go = Resources.Load<GameObject>(path);
            /*
             * 判断Dictionary是否存在
             * 判断是否冲走
             * 名字是否存在
             */
            if (isCache)
            {
                if (m_PrfabGo == null)
                {
                    m_PrfabGo = new Dictionary<string, GameObject>();
                }
                if (!m_PrfabGo.ContainsKey(path))
                {
                    m_PrfabGo.Add(path, go);
                }
            }
        }

        return go;
    }
    public Sprite LoadSprite(string path, bool isCache = false)
    {
        Sprite sprite = null;
        if (m_SpriteList != null && m_SpriteList.ContainsKey(path))
        {
            sprite = m_SpriteList[path];
        }
        else
        {
            // Same flow as GetPrefab, but with its own lazily created dictionary for sprites.
            sprite = Resources.Load<Sprite>(path);
            /*
             * 判断Dictionary是否存在
             * 判断是否冲走
             * 名字是否存在
             */
            if (isCache)
            {
                if (m_SpriteList == null)
                {
                    m_SpriteList = new Dictionary<string, Sprite>();
                }
                if (!m_SpriteList.ContainsKey(path))
                {
                    m_SpriteList.Add(path, sprite);
                }
            }
        }
        return sprite;
    }

    public AudioClip LoadAudioClip(string path, bool isCache = false)
    {
        AudioClip audioClip = null;
        // This dictionary is created up front, so no null check is needed, and the Add below runs
        // only after TryGetValue missed, so the key cannot already exist.
        if (!audioClipList.TryGetValue(path, out audioClip))
        {
            audioClip = Resources.Load<AudioClip>(path);
            if (isCache)
            {
                audioClipList.Add(path, audioClip);
            }
        }
        return audioClip;
          
    }
    #region 随机命名
  public  List<string> surnameList = new List<string>(); 
    public List<string> manList = new List<string>(); 
    public List<string> woman = new List<string>();
    /// <summary>
    /// Only grandchildren of nodes named surname are collected; other sections are walked but add
    /// nothing, and empty texts are skipped.
    /// </summary>
    void InitName(string path)
    { 
        TextAsset ta = Resources.Load<TextAsset> (path);
        if (ta == null)
        {
            Debug.LogError(path + "不存在"); return; 
        } 
        XmlDocument doc = new XmlDocument(); 
        doc.LoadXml(ta.text); 
        XmlNodeList ItemList = doc.SelectSingleNode ("root").ChildNodes;

        for (int i = 0; i < ItemList.Count; i++) 
        { 
            XmlElement itemNode = ItemList [i] as XmlElement;
            if (itemNode.GetAttributeNode("ID") == null)
                continue;
            int id = int.Parse(itemNode.GetAttributeNode ("ID").InnerText);
                
            foreach (XmlNode node in itemNode.ChildNodes)
            {
                foreach (XmlNode node2 in node.ChildNodes) {
                    switch (node.Name)
                    {
                        case "surname":
                            if (!string.IsNullOrEmpty(node2.InnerText)) { 
                            surnameList.Add(node2.InnerText);
                            }
                            break;
                    }
                }
            }
        }
    }

    public string GetName()
    {
        string Name;
        // Random.Range with ints excludes its upper bound, so the index stays in 0 to Count minus
        // 1; at least one surname must have been loaded.
        Name = surnameList[UnityEngine.Random.Range(0, surnameList.Count)];
        return Name;
    }
    #endregion

    #region 任务解析
    /// <summary>
    /// Returns an empty list rather than null when the file is missing, so callers can iterate the
    /// result without a null check.
    /// </summary>
    public  List<Task> GetAllTask(string path)
    {
        TextAsset ta = Resources.Load<TextAsset>(path);
        List<Task> list = new List<Task>();
        if (!ta)
        {
            Debug.LogError("没找到文件");
            return list;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(ta.text);
        XmlNodeList ItemList = doc.SelectSingleNode("root").ChildNodes;

        for (int i = 0; i < ItemList.Count; i++)
        {
            XmlElement itemNode = ItemList[i] as XmlElement;
            if (itemNode.GetAttributeNode("ID") == null)
                continue;
            int id = Convert.ToInt32(itemNode.GetAttributeNode("ID").InnerText);

            Task task = new Task();
            task.ID = id;
            foreach (XmlElement node in itemNode.ChildNodes)
            {

                switch (node.Name)
                {
                    case "TaskType":
                        task.TaskType = (TaskType)System.Enum.Parse(typeof(TaskType), node.InnerText);
                        break;
                    case "Count":
                        // Count stays a string because CtyKill tasks hold two numbers separated by
                        // |, which Task.Check splits.
                        task.Count = node.InnerText;
                        break;
                    case "RewardID":
                        task.RewardID = int.Parse(node.InnerText);
                        break;
                }
            }
            list.Add(task);
        }
        return list;
    }
    #endregion
}
/// <summary>
/// 皮肤类
/// </summary>
public class Cloth
{
    public int ID;
    public Rarity rarity;
    public SelectType selectType;
    public string name;
    public int coin;
    public int diamond;
    /// <summary>
    /// path is the key in ResMgr.m_ClothDic and also the saved key that Task.OnFinish sets to 1
    /// when the cloth is granted.
    /// </summary>
    public string path;
    public bool isHave;//是否拥有
    public string shopName;
}
