/*
 * Loads a table of store entries with twelve scalar columns and one int list. Load resets dic and
 * arr and requests the file; OnLoaded turns each kept line into an entry, adds it to both
 * collections and tells ConfFact the table is done only after the last line succeeds. Any
 * exception is logged and ends the parse at that row.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class GoldStoreConfig {

    public int id;
    public string name;
    public string desc;
    public string icon;
    public int price;
    public bool isCent;
    public int group;
    public bool isDisplay;
    public bool isFirstCharge;
    public int firstChargeID;
    public bool isMonthCard;
    public bool isRegular;
    public int[] bonusTypes;

    /// <summary>
    /// Both collections are static and shared, filled in step by OnLoaded and emptied together by
    /// Load.
    /// </summary>
    public static Dictionary<int, GoldStoreConfig> dic = new Dictionary<int, GoldStoreConfig>();
    public static List<GoldStoreConfig> arr = new List<GoldStoreConfig>();
    public static void Load() {
        dic.Clear();
        // Clearing here is what lets a reload re-add the same ids without dic.Add throwing.
        arr.Clear();
        ConfFact.ReqConf("GoldStoreConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        // Fails on the first id dic already holds, so it suits only a dic that does not yet
        // contain arr's ids.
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
                // A row is dropped when its last field starts with "1"; that field is not stored
                // in any member.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new GoldStoreConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.name = fieldArr[1];
                d.desc = fieldArr[2];
                d.icon = fieldArr[3];
                d.price = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                // A flag is true only when its trimmed cell is exactly "1": " 1 " gives true,
                // while "", "0", "2" or "true" give false; the same rule applies to the other four
                // flags below.
                d.isCent = (fieldArr[5] == string.Empty ? false : fieldArr[5].Trim() == "1" ? true : false);
                d.group = System.Convert.ToInt32(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim());
                d.isDisplay = (fieldArr[7] == string.Empty ? false : fieldArr[7].Trim() == "1" ? true : false);
                d.isFirstCharge = (fieldArr[8] == string.Empty ? false : fieldArr[8].Trim() == "1" ? true : false);
                d.firstChargeID = System.Convert.ToInt32(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim());
                d.isMonthCard = (fieldArr[10] == string.Empty ? false : fieldArr[10].Trim() == "1" ? true : false);
                d.isRegular = (fieldArr[11] == string.Empty ? false : fieldArr[11].Trim() == "1" ? true : false);
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                d.bonusTypes = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.bonusTypes[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // Needs at least 13 fields; a shorter row or a repeated id throws, the catch logs
                // it and the table never reports as loaded.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
