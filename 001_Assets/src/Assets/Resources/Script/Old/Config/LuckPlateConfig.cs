/*
 * Reads the lucky plate table into arr and dic: four integer columns and a list of refresh prices.
 * It uses the shared Load, OnLoaded and PostInitDic flow, but its list column drops empty items
 * instead of filling them with 0.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class LuckPlateConfig {

    public int id;
    public int dailyFreeCount;
    public int coinItemID;
    public int coinPrice;
    public int[] refreshPrices;

    public static Dictionary<int, LuckPlateConfig> dic = new Dictionary<int, LuckPlateConfig>();
    public static List<LuckPlateConfig> arr = new List<LuckPlateConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("LuckPlateConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        foreach(var m in arr) {
            // Throws on the first id if dic still holds the rows OnLoaded added.
            dic.Add(m.id, m);
        }
    }

    // CSV解析
    private static void OnLoaded(string text) {
        try {
            string line = null;
            string[] fieldArr;
            string[] lineArr = text.Split('\n');
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // The row is skipped if its last field begins with "1".
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new LuckPlateConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.dailyFreeCount = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.coinItemID = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                d.coinPrice = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                string[] fieldEx = fieldArr[4] == string.Empty ? new string[0] : fieldArr[4].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                d.refreshPrices = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    // No empty check is needed after RemoveEmptyEntries, but an item of only
                    // spaces trims to "" and makes ToInt32 throw.
                    d.refreshPrices[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // A repeated id throws and stops the load.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Called only when the whole file parsed.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
