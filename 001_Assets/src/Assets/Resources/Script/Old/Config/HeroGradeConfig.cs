/*
 * Loads HeroGradeConfig.dk into static id-keyed rows that hold four lists: equipment ids, property
 * ids, property values as doubles and skill ids. Load clears dic and arr and hands OnLoaded to
 * ConfFact.ReqConf. OnLoaded decrypts each line, parses cells 0 to 4 and stores the row in both
 * collections, then signals ConfFact.OnConfLoaded at the end. Any exception stops parsing and is
 * logged.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class HeroGradeConfig {

    public int id;
    public int[] equipIDs;
    public int[] propIDs;
    public double[] propValues;
    public int[] skillIDs;

    public static Dictionary<int, HeroGradeConfig> dic = new Dictionary<int, HeroGradeConfig>();
    public static List<HeroGradeConfig> arr = new List<HeroGradeConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("HeroGradeConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Works only while dic lacks arr's ids, since Add throws on a duplicate key.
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
                var d = new HeroGradeConfig();
                // A blank id cell reads as 0.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                // An empty cell makes a zero-length array, not [0].
                if (fieldArr[1] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[1].Split(',');
                }
                d.equipIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    // Blank items keep 0 at their own index, so "7,,9" yields [7, 0, 9].
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.equipIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[2] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[2].Split(',');
                }
                d.propIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.propIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[3] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[3].Split(',');
                }
                // propIDs and propValues are parsed from separate cells, with no check that their
                // lengths agree.
                d.propValues = new double[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    // InvariantCulture fixes '.' as the decimal point, so "0.05" parses the same
                    // under any locale.
                    d.propValues[i] = System.Convert.ToDouble(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                d.skillIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.skillIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // A repeated id throws from Add. Earlier rows stay loaded and OnConfLoaded is
                // skipped.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
