/*
 * Reads buff definitions from an encrypted, comma-separated text table into two shared static
 * collections: dic, keyed by id, and arr, in file order. Load empties both collections and hands
 * OnLoaded to ConfFact.ReqConf as the callback that receives the table text. OnLoaded decrypts
 * each line, maps columns 0 to 21 onto the fields and adds the row to both collections, then calls
 * ConfFact.OnConfLoaded. PostInitDic fills dic again from arr.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityFramework.Resource;


[Serializable]
public class BuffConfig {

    /// 唯一配置id
    public int id;
    /// 名字
    public string name;
    /// buff类型id（BuffTypes表）
    public int buffTypeId;
    /// 描述
    public string desc;
    /// 是否享有加成buff
    public bool isAdvanceBuff;
    /// 拥有者为目标选择器
    public int targetSelectorId;
    /// BUFF持续时长
    public double timeLength;
    /// BUFF触发时间间隔
    public double triggerSpace;
    /// 初始化是否触发
    public bool triggerInInit;
    /// 触发技能
    public int[] passTriggerSkillIDs;
    /// BUFF动画
    public int[] resAniIds;
    /// 受击动画
    public int beHitId;
    /// BUFF子弹
    public int bulletId;
    /// 子弹的作用目标
    public int bulletMoveTo;
    /// 持续效果技能id
    public int[] impSkillIds;
    /// 动画播放锚点
    public int anchorType;
    /// BUFF自带状态技能组
    public int[] buffStateFuncIds;
    /// buff属性赋予技能id
    public int buffAttriFuncId;
    /// 叠加层数
    public int overLayCount;
    /// 是否可以立即删除
    public bool destroyBuff;
    /// 单位死亡后是否清除
    public bool desBuffInUnitDead;
    /// 是否增益buff
    public bool isHelpFulBuff;

    /// <summary>
    /// Dictionary.Add throws on an id it already holds, so every id in the table must be unique.
    /// </summary>
    public static Dictionary<int, BuffConfig> dic = new Dictionary<int, BuffConfig>();
    /// <summary>
    /// A row is appended only after its dic.Add succeeds, so arr and dic hold the same rows, with
    /// arr in file order.
    /// </summary>
    public static List<BuffConfig> arr = new List<BuffConfig>();
    public static void Load() {
        // Both are cleared before the request, so a reload does not hit ids left from the previous
        // load.
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BuffConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Dictionary.Add throws if an id is already present, so dic must not yet hold the ids in arr
    /// when this runs.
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
            // A trailing newline leaves an empty last element, which the length check skips.
            string[] lineArr = text.Split('\n');
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                // Each line is decrypted on its own before the plaintext is split on every comma.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // A row whose last column begins with "1" yields no config.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new BuffConfig();
                // An empty cell becomes 0. Non-numeric text makes Convert throw, which ends the
                // load in the catch.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.name = fieldArr[1];
                d.buffTypeId = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                d.desc = fieldArr[3];
                // The value is true only for "1" after trimming; an empty cell, "0" or any other
                // text gives false.
                d.isAdvanceBuff = (fieldArr[4] == string.Empty ? false : fieldArr[4].Trim() == "1" ? true : false);
                d.targetSelectorId = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                // InvariantCulture parses "0.5" as one half on any device locale.
                d.timeLength = System.Convert.ToDouble(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.triggerSpace = System.Convert.ToDouble(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.triggerInInit = (fieldArr[8] == string.Empty ? false : fieldArr[8].Trim() == "1" ? true : false);
                if (fieldArr[9] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[9].Split(',');
                }
                // The array has one slot per split entry, and empty entries stay 0, so "5,,7"
                // gives {5, 0, 7}.
                d.passTriggerSkillIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.passTriggerSkillIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[10] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[10].Split(',');
                }
                d.resAniIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.resAniIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.beHitId = System.Convert.ToInt32(fieldArr[11] == string.Empty ? "0" : fieldArr[11].Trim());
                d.bulletId = System.Convert.ToInt32(fieldArr[12] == string.Empty ? "0" : fieldArr[12].Trim());
                d.bulletMoveTo = System.Convert.ToInt32(fieldArr[13] == string.Empty ? "0" : fieldArr[13].Trim());
                if (fieldArr[14] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[14].Split(',');
                }
                d.impSkillIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.impSkillIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.anchorType = System.Convert.ToInt32(fieldArr[15] == string.Empty ? "0" : fieldArr[15].Trim());
                if (fieldArr[16] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[16].Split(',');
                }
                d.buffStateFuncIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.buffStateFuncIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.buffAttriFuncId = System.Convert.ToInt32(fieldArr[17] == string.Empty ? "0" : fieldArr[17].Trim());
                d.overLayCount = System.Convert.ToInt32(fieldArr[18] == string.Empty ? "0" : fieldArr[18].Trim());
                d.destroyBuff = (fieldArr[19] == string.Empty ? false : fieldArr[19].Trim() == "1" ? true : false);
                d.desBuffInUnitDead = (fieldArr[20] == string.Empty ? false : fieldArr[20].Trim() == "1" ? true : false);
                d.isHelpFulBuff = (fieldArr[21] == string.Empty ? false : fieldArr[21].Trim() == "1" ? true : false);
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // This runs only after every line has parsed.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // A missing column, a bad number or a repeated id ends up here. Rows already added
            // stay in dic and arr, later lines are not read, and OnConfLoaded is not called.
            Logger.LogException(ex);
        }
    }
}
