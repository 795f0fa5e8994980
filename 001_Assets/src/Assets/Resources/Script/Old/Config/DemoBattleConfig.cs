/*
 * Builds DemoBattleConfig rows from an encrypted comma-separated table and stores them in the
 * static dic (by id) and arr (file order). Load clears both and hands OnLoaded to
 * ConfFact.ReqConf. OnLoaded decrypts and splits each line, maps columns 0 to 8, adds the row to
 * both collections and finally calls ConfFact.OnConfLoaded. PostInitDic refills dic from arr.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityFramework.Resource;


[Serializable]
public class DemoBattleConfig {

    /// 战斗关卡id
    public int id;
    /// 左机器人队伍
    public int leftRobotTeam;
    /// 右机器人队伍
    public int RightRobotTeam;
    /// 场景资源名称
    public string scene;
    /// 新手引导数据列表
    public int[] tutorialID;
    /// 最后一步步引导ID
    public int endBattleTutorialID;
    /// 增加能量点的间隔时间
    public float[] epAddTicks;
    /// 增加能量点的数量
    public int[] epAddPoints;
    /// 增加能量点的英雄id
    public int[] epAddHeroIDs;

    /// <summary>
    /// Lookup by battle id; a repeated id throws on Add.
    /// </summary>
    public static Dictionary<int, DemoBattleConfig> dic = new Dictionary<int, DemoBattleConfig>();
    public static List<DemoBattleConfig> arr = new List<DemoBattleConfig>();
    /// <summary>
    /// Both collections are emptied before the request, so reloading does not collide with earlier
    /// ids.
    /// </summary>
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("DemoBattleConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Add throws on keys already in dic, so dic must be empty of these ids before this runs.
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
            string[] lineArr = text.Split('\n');
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // A row whose last cell starts with "1" is skipped.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new DemoBattleConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.leftRobotTeam = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.RightRobotTeam = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                // The scene name is stored exactly as written, without trimming.
                d.scene = fieldArr[3];
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                // "11,,13" gives {11, 0, 13}; an empty cell gives an empty array.
                d.tutorialID = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.tutorialID[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.endBattleTutorialID = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                if (fieldArr[6] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[6].Split(',');
                }
                // Tick values parse as floats with InvariantCulture, so "2.5,5" gives {2.5f, 5f}.
                d.epAddTicks = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.epAddTicks[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[7] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[7].Split(',');
                }
                // Points and hero ids are split from separate cells, so each array's length
                // follows its own cell.
                d.epAddPoints = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.epAddPoints[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[8] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[8].Split(',');
                }
                d.epAddHeroIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.epAddHeroIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // A duplicate id throws before the row reaches arr.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // On any parse or key error, earlier rows remain, later lines are not read and
            // OnConfLoaded is not called.
            Logger.LogException(ex);
        }
    }
}
