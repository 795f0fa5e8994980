/*
 * Loads the item table into the static dic (by id) and arr (file order). Load clears both and
 * requests ItemConfig.dk from ConfFact. OnLoaded decrypts each line, splits it on commas and
 * restores escaped commas, then fills one ItemConfig per row, turning the four list columns into
 * int arrays. ConfFact.OnConfLoaded is called only after every row parses; any exception is logged
 * instead.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ItemConfig {

    public int id;
    public string name;
    public string desc;
    public string icon;
    public int type;
    public int grade;
    public int useType;
    public int useParam;
    public int enchantExp;
    public int equipRefID;
    public int[] getPVEIDs;
    /// <summary>
    /// ComposeHintFrame reads this at the same index as mixRequreCounts, so both columns need the
    /// same number of entries.
    /// </summary>
    public int[] mixRequreIDs;
    public int[] mixRequreCounts;
    public int[] mixTargetIDs;
    public int mixCost;
    public int mixInsteadLimit;
    public int salePrice;

    public enum UseType {
        EAT = 1,
    }

    public static Dictionary<int, ItemConfig> dic = new Dictionary<int, ItemConfig>();
    public static List<ItemConfig> arr = new List<ItemConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ItemConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Rebuilds dic from arr; dic must not already hold these ids, because Dictionary.Add throws on
    /// a duplicate key.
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
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new ItemConfig();
                // Fields 0 to 16 are read by fixed position, so a row with fewer than 17 fields
                // throws IndexOutOfRangeException, which the catch below logs, leaving the rest of
                // the file unloaded.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.name = fieldArr[1];
                d.desc = fieldArr[2];
                d.icon = fieldArr[3];
                d.type = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                d.grade = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                d.useType = System.Convert.ToInt32(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim());
                d.useParam = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                d.enchantExp = System.Convert.ToInt32(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim());
                d.equipRefID = System.Convert.ToInt32(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim());
                if (fieldArr[10] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[10].Split(',');
                }
                d.getPVEIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.getPVEIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[11] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[11].Split(',');
                }
                d.mixRequreIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.mixRequreIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                d.mixRequreCounts = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.mixRequreCounts[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[13] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[13].Split(',');
                }
                d.mixTargetIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.mixTargetIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.mixCost = System.Convert.ToInt32(fieldArr[14] == string.Empty ? "0" : fieldArr[14].Trim());
                d.mixInsteadLimit = System.Convert.ToInt32(fieldArr[15] == string.Empty ? "0" : fieldArr[15].Trim());
                d.salePrice = System.Convert.ToInt32(fieldArr[16] == string.Empty ? "0" : fieldArr[16].Trim());
                // A repeated id makes this Add throw; the catch logs it, later rows are skipped
                // and OnConfLoaded is not called.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
