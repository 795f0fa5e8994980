/*
 * Reads the monster table into arr and dic through the shared Load, OnLoaded and PostInitDic flow.
 * Each row has 18 positional columns: id, two raw text cells, ten ints, four comma lists (skill
 * ids, skill levels, prop ids, prop values) and two trailing ints. A short or malformed line, or a
 * repeated id, throws. The catch then logs it and OnConfLoaded is not reached.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class MonsterConfig {

    public int id;
    public string name;
    public string desc;
    public int figureID;
    public int skinIdx;
    public int propType;
    public int rowType;
    public int grade;
    public int star;
    public int level;
    public int mainSkillID;
    public int mainSkillLv;
    public int[] otherSkillIDs;
    public int[] otherSkillLvs;
    public int[] propIDs;
    public double[] propValues;
    public int initialEp;
    public int coinOnDead;

    public static Dictionary<int, MonsterConfig> dic = new Dictionary<int, MonsterConfig>();
    public static List<MonsterConfig> arr = new List<MonsterConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("MonsterConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        foreach(var m in arr) {
            // Needs an emptied dic, since ids stored by OnLoaded make Add throw.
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
                // Column positions are fixed, so a line with fewer than 18 fields throws when a
                // missing index is read.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new MonsterConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                // Text cells are stored as they are, without Trim or an empty default. Escaped
                // commas were already restored above, so a name may contain commas.
                d.name = fieldArr[1];
                d.desc = fieldArr[2];
                d.figureID = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                d.skinIdx = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                d.propType = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                d.rowType = System.Convert.ToInt32(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim());
                d.grade = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                d.star = System.Convert.ToInt32(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim());
                d.level = System.Convert.ToInt32(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim());
                d.mainSkillID = System.Convert.ToInt32(fieldArr[10] == string.Empty ? "0" : fieldArr[10].Trim());
                d.mainSkillLv = System.Convert.ToInt32(fieldArr[11] == string.Empty ? "0" : fieldArr[11].Trim());
                // Each list column is split on its restored commas. An empty cell gives an empty
                // array, and an empty item inside a list stays 0.
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                d.otherSkillIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.otherSkillIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[13] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[13].Split(',');
                }
                d.otherSkillLvs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.otherSkillLvs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[14] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[14].Split(',');
                }
                d.propIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.propIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[15] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[15].Split(',');
                }
                d.propValues = new double[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    // Values use the invariant culture, so "1.5" parses the same on every locale.
                    d.propValues[i] = System.Convert.ToDouble(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                // Plain columns resume after the four lists, at positions 16 and 17.
                d.initialEp = System.Convert.ToInt32(fieldArr[16] == string.Empty ? "0" : fieldArr[16].Trim());
                d.coinOnDead = System.Convert.ToInt32(fieldArr[17] == string.Empty ? "0" : fieldArr[17].Trim());
                // A repeated id throws before arr.Add, so that row is stored nowhere and parsing
                // stops.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Reached only when every line parsed.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
