/*
 * Loads FightConstParam.dk as id-to-float pairs into the static dic and arr. Load registers
 * OnLoaded with ConfFact.ReqConf, and OnLoaded finishes with ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class FightConstParam {

    public int id;
    public float constparameter;

    public static Dictionary<int, FightConstParam> dic = new Dictionary<int, FightConstParam>();
    public static List<FightConstParam> arr = new List<FightConstParam>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("FightConstParam.dk", OnLoaded);
    }
    /// <summary>
    /// Copies arr into dic. A duplicate or already-present id makes Add throw.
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
            string[] fieldArr;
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
                var d = new FightConstParam();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                // The float is read with InvariantCulture, so "0.25" parses the same under any
                // locale. An empty cell becomes 0.
                d.constparameter = System.Convert.ToSingle(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // A repeated id throws, and the catch then skips OnConfLoaded.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
