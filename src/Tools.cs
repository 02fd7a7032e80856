/*
 * Keeps a small store of integer and string values by key, saved as JSON in a text file under the
 * app's persistent data path. The data is read from disk on first use of any getter or setter and
 * then cached for the session. Every SetInt or SetString rewrites the whole file, while GetInt and
 * GetString read only the cached copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

 /// <summary>
 /// JsonUtility serializes only classes marked Serializable; a new instance has both lists null,
 /// which every accessor checks for.
 /// </summary>
 [Serializable]
public class GameSaveData
{
    public List<IntData> IntDataList;
    public List<StringData> StringDataList;
}
[Serializable]
public class IntData
{
    /// <summary>
    /// type is the key and index holds the stored integer.
    /// </summary>
    public string type;
    public int index;
}

[Serializable]
public class StringData
{
    public string type;
    public string value;
}


public class Tools : SingleMono<Tools>
{
    /// <summary>
    /// This field is separate from the base class's static; this Instance hides
    /// SingleMono&lt;Tools&gt;.Instance, and Init sets both.
    /// </summary>
    private static Tools m_Instance;
    public static Tools Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private GameSaveData m_GameSaveData;

    /// <summary>
    /// A missing file or unparseable JSON yields empty data, and the next save overwrites the old
    /// file with it.
    /// </summary>
    private GameSaveData GameSaveData
    {
        get
        {
            if (m_GameSaveData == null)
            {
                GameSaveData loadData = LoadByJson();
                if (loadData == null)
                {
                    m_GameSaveData = new GameSaveData();
                }
                else
                {
                    m_GameSaveData = loadData;
                }

            }
            return m_GameSaveData;
        }
    }

    public override void Init()
    {
        base.Init();
        m_Instance = this;
    }

    public void SetInt(string key, int value)
    {
        if (GameSaveData.IntDataList == null)
        {
            GameSaveData.IntDataList = new List<IntData>();
        }
        if (GameSaveData.IntDataList != null && GameSaveData.IntDataList.Count > 0)
        {
            // The first entry whose key matches is updated and saved, so this method never creates
            // a duplicate key.
            foreach (IntData intData in GameSaveData.IntDataList)
            {
                if (key.Equals(intData.type))
                {
                    intData.index = value;
                    SaveByJson();
                    return;
                }
            }
        }
        IntData data = new IntData
        {
            type = key,
            index = value
        };
        GameSaveData.IntDataList.Add(data);
        SaveByJson();
    }

    public void SetString(string key, string value)
    {
        if (GameSaveData.StringDataList == null)
        {
            GameSaveData.StringDataList = new List<StringData>();
        }

        if (GameSaveData.StringDataList != null && GameSaveData.StringDataList.Count > 0)
        {
            foreach (StringData stringData in GameSaveData.StringDataList)
            {
                if (key.Equals(stringData.type))
                {
                    stringData.value = value;
                    SaveByJson();
                    return;
                }
            }
        }
        StringData data = new StringData
        {
            type = key,
            value = value
        };
        GameSaveData.StringDataList.Add(data);
        SaveByJson();
    }

    /// <summary>
    /// Returns defaultValue (default -1) when the key is absent, so a stored -1 looks the same as a
    /// missing key.
    /// </summary>
    public int GetInt(string key, int defaultValue = -1)
    {
        if (GameSaveData.IntDataList != null && GameSaveData.IntDataList.Count > 0)
        {
            foreach (IntData intData in GameSaveData.IntDataList)
            {
                if (intData.type.Equals(key))
                {
                    return intData.index;
                }
            }
        }
        return defaultValue;
    }

    public string GetString(string key, string defaultValue = "")
    {
        if (GameSaveData.StringDataList != null && GameSaveData.StringDataList.Count > 0)
        {
            foreach (StringData stringData in GameSaveData.StringDataList)
            {
                if (stringData.type.Equals(key))
                {
                    return stringData.value;
                }
            }
        }
        return defaultValue;
    }


    /// <summary>
    /// Creates the folder if needed, then writes the full cached data; reading through the property
    /// also triggers the first load.
    /// </summary>
    public void SaveByJson()
    {
        // 获取文件地址并进行存储    
        string path = Application.persistentDataPath + "/StreamingFile";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        //存储基本玩家资料    
        File.WriteAllText(Application.persistentDataPath + "/StreamingFile/GameData1.txt", JsonUtility.ToJson(GameSaveData));
    }

    GameSaveData LoadByJson()
    {
        if (!File.Exists(Application.persistentDataPath + "/StreamingFile/GameData1.txt"))
            return null;

        // 获取文件内容    
        string json = File.ReadAllText(Application.persistentDataPath + "/StreamingFile/GameData1.txt");
        //加载基本玩家资料    
        try
        {
            // JsonUtility throws ArgumentException on malformed JSON, and returning null makes the
            // caller start from empty data.
            return JsonUtility.FromJson<GameSaveData>(json);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

}
