using System;
using System.Collections.Generic;


/// <summary>
/// One row per hero skin, read from HeroSkinConfig.dk into shared static tables.
/// </summary>
[Serializable]
public class HeroSkinConfig {

    public int id;
    public float[] scaleRate;
    public int[] strengthIDs;
    public int unlockGold;

    public static Dictionary<int, HeroSkinConfig> dic = new Dictionary<int, HeroSkinConfig>();
    public static List<HeroSkinConfig> arr = new List<HeroSkinConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("HeroSkinConfig.dk", OnLoaded);
    }
    /// <summary>
    /// dic must not already hold these ids, because Dictionary.Add throws on a duplicate key.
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
                var d = new HeroSkinConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                if (fieldArr[1] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    // A blank item keeps its slot and stays 0. For example, "1.2,,0.8" gives [1.2,
                    // 0, 0.8].
                    fieldEx = fieldArr[1].Split(',');
                }
                d.scaleRate = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    // Invariant culture makes "1.5" parse the same way on every device locale.
                    d.scaleRate[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[2] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[2].Split(',');
                }
                d.strengthIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.strengthIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.unlockGold = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                // A duplicate id throws here, and the catch then ends the whole load without
                // calling ConfFact.OnConfLoaded.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
