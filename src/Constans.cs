/*
 * Central table of Resources paths, balance numbers, tags, scene names and audio keys, all public
 * static fields read from other classes; none are readonly, so any code can change them at
 * runtime.
 */
using UnityEngine;

/// <summary>
/// Only static members are declared, so no instance is needed to read them.
/// </summary>
public class Constans : MonoBehaviour
{
    //resource下的路径值
    public static string CrystalPath = "Prefab/Crystal";
    /// <summary>
    /// Paths are relative to a Resources folder and have no file extension; Create loads its
    /// obstacle prefab through ShuPath.
    /// </summary>
    public static string ShuPath = "Prefab/Shu";

    public static string BoxPath = "Prefab/Prop/Prop";
    public static string GroundPath = "Prefab/Ground";
    public static string EnemyPath = "Prefab/Enemy";
    public static string PlayerPath = "Prefab/Player";
    public static string HPTextPosPath = "Prefab/HPTextPos";
    public static string HPTextPath = "Prefab/HPText";
    public static string HPItemPath = "Prefab/HPItem";
    public static string SettlementItemPath = "Prefab/UI/SettlementItem";

    public static string ImgGroundPath = "Image/Ground";
    public static string ImgWallPath = "Image/Wall/Wall";
    public static string ImgGrassPath = "Image/Grass";
    public static string GrassPath = "Prefab/Grass";
    public static string PropDeadPath = "Prefab/Effect/PropDead";
    public static string RankingItemPath = "Prefab/UI/RankingItem";
    public static string EnemyPointGoPath = "Prefab/UI/EnemyPoint";
    public static string EnemyRosGoPath = "Prefab/EnemyRosObj";

    public static string ColEffectGoPath = "Prefab/Effect/ColEffect";
    public static string ContorllerDeadPath = "Prefab/Effect/ControllerDead";
    public static string CommodityItemPath = "Prefab/UI/CommodityItem";
    public static string TipsPath = "Image/UI/Tips";
    /// <summary>
    /// Ends with a slash so an image name can be appended directly.
    /// </summary>
    public static string ImgPropPath = "Image/GameImage/";
    public static string TaskPath = "Xml/Task";
    



    public static int GameTime = 150;


    public static int Scene0_Prop0Count = 4;
    public static int Scene0_Prop1Count = 3;

    public static int Scene1_Prop0Count = 3;
    public static int Scene1_Prop1Count = 3;

    public static int Scene_Prop2Count = 3;

    public static int OneHp = 40;
    public static int TwoHp = 160;
    public static int ThreeHp = 500;
    public static int OneVolume = 100;
    public static int TwoVolume = 80;

    public static int ThreeVolume = 80;

    public static float CameraScale = 5f;
    /// <summary>
    /// Exclusive upper bound for Create's random map index; the background tint there handles only
    /// values 0 and 1.
    /// </summary>
    public static int GroundDCount = 2;
    public static int GroundCount = 2;
    public static int WallCount = 2;
    public static int GrassCount = 2;

    public static float AddScale = 0.0005f;
    public static float RemoveSpeed = 0.0001f;

    public static int PropCount = 14;
    public static int EnemyCount = 8;

    //tag声明
    public static string TagEnemy = "Enemy";
    public static string TagEnemyOBJ = "EnemyOBJ";
    public static string SceneMenu = "MenuScene";
    public static string SceneGame = "GameScene";
    public static string StartGameAudio = "StartGame";
    public static string UIClickAudio = "UIClick";
    public static string AttackAudio = "Attack";
    public static string DefenseAudio = "Defense";
    public static string DeadAudio = "Dead";
    public static string BGMenu = "BGMenu";
    public static string BGBattle = "BGBattle";
    public static int BGIndex = 3;

}
