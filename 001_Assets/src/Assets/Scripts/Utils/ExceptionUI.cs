/*
 * Keeps debug switches as static fields and draws toggles for them, plus two recorded cache
 * counts, in an immediate-mode GUI panel. Init creates one persistent host object. StoreUITexture
 * and StoreBattleTexture each take a snapshot of UFResource's cached object count for the label.
 */
using UnityEngine;
using UnityFramework.Resource;

/// <summary>
/// 调试面板(SysConf.DEBUG时显示)
/// 战斗调试开关: 战斗代码读取这些开关
/// 资源记录: 进入战斗时(UI)和战斗资源加载完后(Battle)缓存中的资源数
/// </summary>
public class ExceptionUI : MonoBehaviour
{
    /// <summary>
    /// 开火: 英雄可使用全部技能
    /// </summary>
    public static bool openFire = false;

    /// <summary>
    /// 左右互换
    /// </summary>
    public static bool reflectLor = false;

    /// <summary>
    /// 慢动作: 战斗每帧额外空跑
    /// </summary>
    public static bool snail = false;

    /// <summary>
    /// 禁止怪物释放技能
    /// </summary>
    public static bool forbidMonsterCastSkill = false;

    private static int s_uiResCount = 0;
    private static int s_battleResCount = 0;
    private static ExceptionUI s_instance = null;

    public static void Init()
    {
        if (s_instance)
        {
            return;
        }

        GameObject go = new GameObject("ExceptionUI");
        // The object survives scene loads, and the s_instance check above keeps repeated Init
        // calls from creating a second panel.
        DontDestroyOnLoad(go);
        s_instance = go.AddComponent<ExceptionUI>();
    }

    /// <summary>
    /// 记录UI使用的资源数(进入战斗时)
    /// </summary>
    public static void StoreUITexture()
    {
        // Counts every cached resource object of any type, not only textures.
        s_uiResCount = UFResource.GetResourceObjCount();
    }

    /// <summary>
    /// 记录战斗使用的资源数(战斗资源加载完后)
    /// </summary>
    public static void StoreBattleTexture()
    {
        s_battleResCount = UFResource.GetResourceObjCount();
    }

    void OnGUI()
    {
        if (!SysConf.DEBUG)
        {
            return;
        }

        // The panel is a fixed 200 by 160 pixel area in the top-left corner.
        GUILayout.BeginArea(new Rect(0, 0, 200, 160));
        openFire = GUILayout.Toggle(openFire, "openFire");
        reflectLor = GUILayout.Toggle(reflectLor, "reflectLor");
        snail = GUILayout.Toggle(snail, "snail");
        forbidMonsterCastSkill = GUILayout.Toggle(forbidMonsterCastSkill, "forbidMonsterCastSkill");
        GUILayout.Label("res UI:" + s_uiResCount + " battle:" + s_battleResCount);
        GUILayout.EndArea();
    }
}
