/*
 * The player's data. Each property keeps its value and stores it through Tools under the key, and in
 * the form, that GameStart.ReadData reads it back with, so every change survives a restart.
 */
/// <summary>
/// 游戏数据
/// </summary>
public class GameData
{
    /// <summary>
    /// The getters return only these backing fields and never read the store back, so a key changed
    /// elsewhere shows here only after the matching setter runs again. Assigning a backing field
    /// directly leaves the stored value as it was.
    /// </summary>
    private int m_Coin;
    public int Coin
    {
        get { return m_Coin; }
        // Every setter stores on each assignment, even when the value is unchanged, and uses the
        // property's own name as the key. So `Coin += 5` both updates the field and writes the new
        // total under "Coin"; the same pattern holds for all properties below.
        set { m_Coin = value; Tools.Instance.SetInt("Coin", value); }
    }

    private int m_Exp;
    public int Exp
    {
        get { return m_Exp; }
        set { m_Exp = value; Tools.Instance.SetInt("Exp", value); }
    }

    private int m_Lv;
    public int Lv
    {
        get { return m_Lv; }
        set { m_Lv = value; Tools.Instance.SetInt("Lv", value); }
    }

    private string m_Name;
    public string Name
    {
        get { return m_Name; }
        // Strings are handed to SetString as they are; nothing here turns a null name into empty
        // text.
        set { m_Name = value; Tools.Instance.SetString("Name", value); }
    }

    private int m_Diamonds;
    public int Diamonds
    {
        get { return m_Diamonds; }
        set { m_Diamonds = value; Tools.Instance.SetInt("Diamonds", value); }
    }

    private int m_AddBaseCoin;
    public int AddBaseCoin
    {
        get { return m_AddBaseCoin; }
        set { m_AddBaseCoin = value; Tools.Instance.SetInt("AddBaseCoin", value); }
    }

    private int m_AddSpeed;
    public int AddSpeed
    {
        get { return m_AddSpeed; }
        set { m_AddSpeed = value; Tools.Instance.SetInt("AddSpeed", value); }
    }

    private int m_AddEnegy;
    public int AddEnegy
    {
        get { return m_AddEnegy; }
        set { m_AddEnegy = value; Tools.Instance.SetInt("AddEnegy", value); }
    }

    private int m_AddCoin;
    public int AddCoin
    {
        get { return m_AddCoin; }
        set { m_AddCoin = value; Tools.Instance.SetInt("AddCoin", value); }
    }

    private int m_AddExp;
    public int AddExp
    {
        get { return m_AddExp; }
        set { m_AddExp = value; Tools.Instance.SetInt("AddExp", value); }
    }

    private int m_CurCoinUpLv;
    public int CurCoinUpLv
    {
        get { return m_CurCoinUpLv; }
        set { m_CurCoinUpLv = value; Tools.Instance.SetInt("CurCoinUpLv", value); }
    }

    private int m_CurRandomLv;
    public int CurRandomLv
    {
        get { return m_CurRandomLv; }
        set { m_CurRandomLv = value; Tools.Instance.SetInt("CurRandomLv", value); }
    }

    private string m_BoxCreateTime;
    public string BoxCreateTime
    {
        get { return m_BoxCreateTime; }
        // The time is kept as the caller's text and is never parsed here, so whoever reads it back
        // must use the same format the caller wrote.
        set { m_BoxCreateTime = value; Tools.Instance.SetString("BoxCreateTime", value); }
    }

    private bool m_IsPlayMusic;
    public bool IsPlayMusic
    {
        get { return m_IsPlayMusic; }
        // Stored as an int, 1 for true and 0 for false. IsShake below keeps its flag as the text
        // "true" or "false" instead, so each key must be read back in its own form.
        set { m_IsPlayMusic = value; Tools.Instance.SetInt("IsPlayMusic", value ? 1 : 0); }
    }

    private RandomUpType m_CurRandomUpType;
    public RandomUpType CurRandomUpType
    {
        get { return m_CurRandomUpType; }
        // Stored as the enum member's name from ToString, not its number. Renaming a member of
        // RandomUpType therefore leaves older stored text that no longer names any member.
        set { m_CurRandomUpType = value; Tools.Instance.SetString("CurRandomUpType", value.ToString()); }
    }

    private string m_OutClothPath;
    public string OutClothPath
    {
        get { return m_OutClothPath; }
        set { m_OutClothPath = value; Tools.Instance.SetString("OutClothPath", value); }
    }

    private string m_InnterClothPath;
    public string InnterClothPath
    {
        get { return m_InnterClothPath; }
        set { m_InnterClothPath = value; Tools.Instance.SetString("InnterClothPath", value); }
    }

    private int m_RecevieCoin;
    public int RecevieCoin
    {
        get { return m_RecevieCoin; }
        set { m_RecevieCoin = value; Tools.Instance.SetInt("RecevieCoin", value); }
    }

    private int m_AdmRecevieCount;
    public int AdmRecevieCount
    {
        get { return m_AdmRecevieCount; }
        // A count kept alongside AdmRecevieTime; the two are separate keys and are written
        // independently, one per setter call.
        set { m_AdmRecevieCount = value; Tools.Instance.SetInt("AdmRecevieCount", value); }
    }

    private string m_AdmRecevieTime;
    public string AdmRecevieTime
    {
        get { return m_AdmRecevieTime; }
        set { m_AdmRecevieTime = value; Tools.Instance.SetString("AdmRecevieTime", value); }
    }

    private int m_AllKillCount;
    public int AllKillCount
    {
        get { return m_AllKillCount; }
        set { m_AllKillCount = value; Tools.Instance.SetInt("AllKillCount", value); }
    }

    private string m_LoginDay;
    public string LoginDay
    {
        get { return m_LoginDay; }
        set { m_LoginDay = value; Tools.Instance.SetString("LoginDay", value); }
    }

    private bool m_IsShake;
    public bool IsShake
    {
        get { return m_IsShake; }
        // Unlike IsPlayMusic's 1/0 int, this flag is saved as the string "true" or "false", so it
        // must be read with a string read and compared to that text.
        set { m_IsShake = value; Tools.Instance.SetString("IsShake", value ? "true" : "false"); }
    }
}
