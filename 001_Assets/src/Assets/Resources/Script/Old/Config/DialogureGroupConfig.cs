/*
 * Loads a table whose rows hold an id and a list of ints. Load empties the shared dic and arr and
 * requests the file; OnLoaded splits it into lines, passes each through DesUtil.Decrypt, parses
 * the fields and stores every row in both collections before reporting to ConfFact.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class DialogureGroupConfig {

    public int id;
    public int[] dialogues;

    public static Dictionary<int, DialogureGroupConfig> dic = new Dictionary<int, DialogureGroupConfig>();
    public static List<DialogureGroupConfig> arr = new List<DialogureGroupConfig>();
    public static void Load() {
        // Clearing first keeps a reload from hitting duplicate keys in dic.Add or doubling arr.
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("DialogureGroupConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        // Rebuilds dic from arr; dic.Add throws if an id is already present, so dic must not hold
        // these ids yet.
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
                var d = new DialogureGroupConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                if (fieldArr[1] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[1].Split(',');
                }
                // An empty field gives a zero-length array; an empty item, as in "3,,7", leaves 0
                // at index 1.
                d.dialogues = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.dialogues[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // A repeated id makes dic.Add throw; the catch logs it, later rows are not parsed
                // and OnConfLoaded is skipped, while arr keeps the rows added before.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
