/*
 * Loads a table of rows with an id, four int settings and an int list. Load resets the shared dic
 * and arr, then asks ConfFact for the file; OnLoaded parses every non-empty, non-skipped line into
 * an entry kept in both collections and reports to ConfFact only if the whole file parses.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class GachaConfig {

    public int id;
    public int freeCount;
    public int freeCoolDown;
    public int costOneCount;
    public int costTenCount;
    public int[] vipLvRequired;

    /// <summary>
    /// dic gives lookup by id and arr keeps file order; both are filled by the same loop in
    /// OnLoaded.
    /// </summary>
    public static Dictionary<int, GachaConfig> dic = new Dictionary<int, GachaConfig>();
    public static List<GachaConfig> arr = new List<GachaConfig>();
    public static void Load() {
        // Emptying both before the request means a second Load cannot fail on ids already in dic.
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("GachaConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        // Expects dic to lack these ids; any id already present makes dic.Add throw.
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
                // Each line is decrypted on its own, so row boundaries come from the raw text, not
                // the decrypted content.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // Any last field beginning with "1", such as "1" or "15", skips the row; "0" or an
                // empty field keeps it.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new GachaConfig();
                // An empty cell reads as 0 and whitespace is trimmed, so " 12 " gives 12; text
                // such as "abc" or a value beyond int range throws and ends the load.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.freeCount = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.freeCoolDown = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                d.costOneCount = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                d.costTenCount = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                if (fieldArr[5] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[5].Split(',');
                }
                d.vipLvRequired = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.vipLvRequired[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // Rows need at least six fields; fewer throws an index error, caught below, which
                // stops the rest of the file.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Reached only when every line parsed, so one bad row keeps this table from counting
            // as loaded.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
