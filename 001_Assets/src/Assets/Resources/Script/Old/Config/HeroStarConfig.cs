/*
 * Loads the hero star table from an encrypted, comma-separated text file into two static
 * collections: arr keeps rows in file order and dic indexes them by id. Load empties both and
 * hands the file name and OnLoaded to ConfFact.ReqConf. OnLoaded turns each line into a record and
 * then calls ConfFact.OnConfLoaded. PostInitDic can rebuild dic from arr. A malformed line or a
 * repeated id stops parsing, and the exception is only logged.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class HeroStarConfig {

    public int id;
    public int upgradeItemID;
    public int upgradeItemCount;
    public int[] propIDs;
    public double[] propGrows;

    public static Dictionary<int, HeroStarConfig> dic = new Dictionary<int, HeroStarConfig>();
    public static List<HeroStarConfig> arr = new List<HeroStarConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("HeroStarConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        foreach(var m in arr) {
            // dic.Add throws on an id already present, and OnLoaded has already filled dic, so dic
            // must be emptied before this runs or the first id throws.
            dic.Add(m.id, m);
        }
    }

    // CSV解析
    private static void OnLoaded(string text) {
        try {
            string line = null;
            string[] fieldArr, fieldEx;
            string[] lineArr = text.Split('\n');
            // Here id counts lines in the file, not record ids.
            for (int id = 0; id < lineArr.Length; ++id) {
                line = lineArr[id];
                if (line.Length <= 0)
                    continue;
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // The test looks only at the start of the final field, so a last cell of "1" or
                // "12" marks the whole row to be skipped before any column is read.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new HeroStarConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.upgradeItemID = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.upgradeItemCount = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                if (fieldArr[3] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[3].Split(',');
                }
                d.propIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    // An empty item keeps its slot and stays 0, so "4,,7" gives {4, 0, 7}. The
                    // same holds for propGrows below.
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.propIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                d.propGrows = new double[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.propGrows[i] = System.Convert.ToDouble(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
