/*
 * Turns the encrypted bullet table into BulletConfig objects held in the static dic (by id) and
 * arr (file order). Load resets both collections and registers OnLoaded with ConfFact.ReqConf. The
 * callback decrypts and splits every line, converts columns 0 to 18 and adds each row to both
 * collections. It reports completion through ConfFact.OnConfLoaded only if no exception occurs.
 * PostInitDic rebuilds dic from arr.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityFramework.Resource;


[Serializable]
public class BulletConfig {

    /// 配置唯一id
    public int id;
    /// 子弹类型
    public int bulletTypeId;
    /// 描述
    public string desc;
    /// 是否继承子弹
    public bool isAdvanceBullet;
    /// 拥有者为目标选择器
    public int targetSelectorId;
    /// 是否能触子弹击伤害
    public bool[] passTriggerHurt;
    /// 子弹物理子弹轨迹
    public int[] trajectoryIds;
    /// 子弹作用类型type
    public int bulletTargetType;
    /// 触发效果距离
    public int triggerBombDis;
    /// 受击动画
    public int beHitId;
    /// 子弹动画id
    public int resAniId;
    /// 子弹挂点附属动画
    public int[] bulletAttachResAniIds;
    /// 子弹作用的技能id
    public int[] impSkillIds;
    /// 子弹是否立刻销毁
    public bool destroyBullet;
    /// 单位死亡后是否销毁子弹
    public bool desBulletInUnitDead;
    /// 是否忽略父锚点混用
    public int anchorType;
    /// 穿墙子弹
    public bool traWall;
    /// 禁止动态阴影
    public bool forbidShadowY;
    /// 触发定时器
    public double triggerTimer;

    /// <summary>
    /// Keyed by id; adding the same id twice throws.
    /// </summary>
    public static Dictionary<int, BulletConfig> dic = new Dictionary<int, BulletConfig>();
    /// <summary>
    /// The list receives a row only after dic has accepted it.
    /// </summary>
    public static List<BulletConfig> arr = new List<BulletConfig>();
    public static void Load() {
        dic.Clear();
        // Emptying both before the request stops a second Load from colliding with old ids.
        arr.Clear();
        ConfFact.ReqConf("BulletConfig.dk", OnLoaded);
    }
    /// <summary>
    /// This fills dic from arr in list order and throws on any id that dic already holds.
    /// </summary>
    public static void PostInitDic() {
        foreach(var m in arr) {
            dic.Add(m.id, m);
        }
    }

    // CSV解析
    private static void OnLoaded(string text) {
        try {
            string line = null;
            string[] fieldArr, fieldEx;
            // Lines are split on '\n' only, and empty results are skipped below.
            string[] lineArr = text.Split('\n');
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // A last cell starting with "1" means the row is skipped.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new BulletConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.bulletTypeId = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.desc = fieldArr[2];
                d.isAdvanceBullet = (fieldArr[3] == string.Empty ? false : fieldArr[3].Trim() == "1" ? true : false);
                d.targetSelectorId = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                if (fieldArr[5] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[5].Split(',');
                }
                // Each element is true only if it reads "1" after trimming, and empty elements
                // stay false, so "1,,0" gives {true, false, false}.
                d.passTriggerHurt = new bool[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.passTriggerHurt[i] = fieldEx[i].Trim() == "1" ? true : false;
                }
                if (fieldArr[6] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[6].Split(',');
                }
                // A trajectory cell such as "3,4" gives {3, 4}; an empty cell gives a zero-length
                // array, not null.
                d.trajectoryIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.trajectoryIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.bulletTargetType = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                // triggerBombDis is an integer, so a decimal such as "1.5" makes Convert throw and
                // aborts the load.
                d.triggerBombDis = System.Convert.ToInt32(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim());
                d.beHitId = System.Convert.ToInt32(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim());
                d.resAniId = System.Convert.ToInt32(fieldArr[10] == string.Empty ? "0" : fieldArr[10].Trim());
                if (fieldArr[11] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[11].Split(',');
                }
                d.bulletAttachResAniIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.bulletAttachResAniIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                d.impSkillIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.impSkillIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.destroyBullet = (fieldArr[13] == string.Empty ? false : fieldArr[13].Trim() == "1" ? true : false);
                d.desBulletInUnitDead = (fieldArr[14] == string.Empty ? false : fieldArr[14].Trim() == "1" ? true : false);
                d.anchorType = System.Convert.ToInt32(fieldArr[15] == string.Empty ? "0" : fieldArr[15].Trim());
                d.traWall = (fieldArr[16] == string.Empty ? false : fieldArr[16].Trim() == "1" ? true : false);
                d.forbidShadowY = (fieldArr[17] == string.Empty ? false : fieldArr[17].Trim() == "1" ? true : false);
                // The value is parsed with InvariantCulture, and an empty cell means 0.
                d.triggerTimer = System.Convert.ToDouble(fieldArr[18] == string.Empty ? "0" : fieldArr[18].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // dic.Add comes first, so a repeated id throws before the row is added to arr.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // This is reached only when every line has converted.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // Rows read before the failure are kept, the remaining lines are not read and
            // OnConfLoaded is not called.
            Logger.LogException(ex);
        }
    }
}
