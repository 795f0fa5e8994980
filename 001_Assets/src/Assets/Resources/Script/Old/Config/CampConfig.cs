/*
 * Loads stage rows from an encrypted comma-separated table into the static dic (by id) and arr
 * (file order). Each row holds costs, drop pools with weights, icon placements and a scene number.
 * Load clears both collections and passes OnLoaded to ConfFact.ReqConf. OnLoaded decrypts each
 * line, fills columns 0 to 17 and adds the row to both collections, then calls
 * ConfFact.OnConfLoaded. PostInitDic refills dic from arr.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityFramework.Resource;


[Serializable]
public class CampConfig {

    /// 关卡 ID(天赋 ID)
    public int id;
    /// 关卡名(天赋描述)
    public string desc;
    /// 开放条件 玩家战力（天赋开启条件1）
    public double combatParamA;
    /// 检测目标 英雄ID（天赋开启条件2）
    public double combatParamB;
    /// 占位（天赋开启条件3）
    public double combatParamC;
    /// 普通关卡金币 消耗体力值（天赋金币）
    public int coin;
    /// 扫荡关卡体力转金币系数=系数*体力（天赋效果系数）
    public int coinLvEx;
    /// 关卡domi界面数量显示(每局奖励英雄精华)
    public int campScore;
    /// 奖励英雄精华概率（天赋效果概率）
    public double heroRate;
    /// 备用道具库 掉落道具的道具池，等于道具ID
    public int[] itemIDs;
    /// 对应概率权重
    public int[] itemWeigts;
    /// 备用英雄库 掉落英雄碎片池，等于英雄ID
    public int[] heroIDs;
    /// 对应英雄库的掉落权重
    public int[] heroWeight;
    /// 关卡Icon
    public string stageIcon;
    /// 关卡Icon坐标
    public float[] stagePos;
    /// 宝箱icon
    public string boxIcon;
    /// 宝箱icon坐标
    public float[] boxPos;
    /// 大地图场景
    public int scene;

    /// <summary>
    /// Stage lookup by id; a duplicate id makes Add throw.
    /// </summary>
    public static Dictionary<int, CampConfig> dic = new Dictionary<int, CampConfig>();
    /// <summary>
    /// Holds the same rows as dic, in the order they appear in the table.
    /// </summary>
    public static List<CampConfig> arr = new List<CampConfig>();
    public static void Load() {
        dic.Clear();
        // Clearing before the request lets the table be reloaded without duplicate keys.
        arr.Clear();
        ConfFact.ReqConf("CampConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Dictionary.Add throws on existing keys, so dic must not yet contain the ids in arr.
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
            // A trailing newline produces an empty element, which is skipped.
            string[] lineArr = text.Split('\n');
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                // Each line is decrypted separately and then split on commas.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // The row is skipped when its last cell begins with "1".
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new CampConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.desc = fieldArr[1];
                // The three condition values parse as doubles with InvariantCulture, so "1500.5"
                // reads the same on any locale. Empty cells give 0.
                d.combatParamA = System.Convert.ToDouble(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.combatParamB = System.Convert.ToDouble(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.combatParamC = System.Convert.ToDouble(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // coin and the two cells after it must be whole numbers; "10.5" throws and stops
                // the load.
                d.coin = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                d.coinLvEx = System.Convert.ToInt32(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim());
                d.campScore = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                d.heroRate = System.Convert.ToDouble(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                if (fieldArr[9] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[9].Split(',');
                }
                // An empty entry inside the list becomes 0, so "2001,,2003" gives {2001, 0, 2003}.
                d.itemIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.itemIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[10] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[10].Split(',');
                }
                // The weights are split from their own cell, so their count follows that cell
                // alone. "60,40" gives {60, 40}, whatever the length of itemIDs.
                d.itemWeigts = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.itemWeigts[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[11] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[11].Split(',');
                }
                // An empty hero cell yields a zero-length array.
                d.heroIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.heroIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                // The weights come from a separate cell and are not matched against heroIDs.
                d.heroWeight = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.heroWeight[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.stageIcon = fieldArr[13];
                if (fieldArr[14] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[14].Split(',');
                }
                // "120.5,80" gives {120.5f, 80f}; an empty cell gives an empty array.
                d.stagePos = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.stagePos[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                d.boxIcon = fieldArr[15];
                if (fieldArr[16] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[16].Split(',');
                }
                d.boxPos = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.boxPos[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                d.scene = System.Convert.ToInt32(fieldArr[17] == string.Empty ? "0" : fieldArr[17].Trim());
                // A duplicate id throws here, before arr.Add runs.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // This runs only after all lines have parsed without error.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // Rows added before the failure stay, later lines are not read and OnConfLoaded is
            // skipped.
            Logger.LogException(ex);
        }
    }
}
