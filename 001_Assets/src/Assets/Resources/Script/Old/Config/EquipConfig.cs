/*
 * Builds the static EquipConfig tables from EquipConfig.dk. Load empties dic and arr and has
 * ConfFact.ReqConf deliver the file text to OnLoaded. OnLoaded decrypts each line, splits it into
 * cells and reads the first ten into an EquipConfig, which holds scalar level and cost values and
 * four lists. Every parsed row goes into both the id lookup and the ordered list, and
 * ConfFact.OnConfLoaded is called once after the last row. PostInitDic rebuilds dic from arr,
 * which works only while dic does not already hold those ids.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class EquipConfig {

    public int id;
    public string name;
    public int lvRequred;
    public int lvFind;
    public int[] propIDs;
    public double[] propValues;
    public int[] enchantExps;
    public double[] enchantValues;
    public int enchantCoinCost;
    public int enchantGoldCost;

    public static Dictionary<int, EquipConfig> dic = new Dictionary<int, EquipConfig>();
    public static List<EquipConfig> arr = new List<EquipConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("EquipConfig.dk", OnLoaded);
    }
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
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new EquipConfig();
                // Empty numeric cells read as 0. A non-numeric cell throws FormatException, which
                // the catch logs, and this row and all later rows are dropped.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.name = fieldArr[1];
                d.lvRequred = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                d.lvFind = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                d.propIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    // An empty item leaves 0 at its index instead of shifting later items, so
                    // "2,,6" gives [2, 0, 6].
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.propIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[5] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[5].Split(',');
                }
                d.propValues = new double[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    // InvariantCulture makes '.' the decimal separator under every device locale,
                    // so "1.5" parses as 1.5.
                    d.propValues[i] = System.Convert.ToDouble(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[6] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[6].Split(',');
                }
                d.enchantExps = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.enchantExps[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[7] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[7].Split(',');
                }
                d.enchantValues = new double[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.enchantValues[i] = System.Convert.ToDouble(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                // A row with fewer than ten cells throws IndexOutOfRangeException here or earlier,
                // and the catch ends the load.
                d.enchantCoinCost = System.Convert.ToInt32(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim());
                d.enchantGoldCost = System.Convert.ToInt32(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim());
                // Add throws on a repeated id, so ids must be unique within the file.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
