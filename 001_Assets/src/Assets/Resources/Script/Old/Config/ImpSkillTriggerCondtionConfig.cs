/*
 * Reads the trigger condition table into arr and dic, three columns per row: id, an integer
 * hpOperator and a double hpValue. It follows the same Load, OnLoaded and PostInitDic flow as the
 * other config tables, and the first bad line ends the load.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ImpSkillTriggerCondtionConfig {

    public int id;
    public int hpOperator;
    public double hpValue;

    public static Dictionary<int, ImpSkillTriggerCondtionConfig> dic = new Dictionary<int, ImpSkillTriggerCondtionConfig>();
    public static List<ImpSkillTriggerCondtionConfig> arr = new List<ImpSkillTriggerCondtionConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ImpSkillTriggerCondtionConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        foreach(var m in arr) {
            // This throws on the first id if OnLoaded has already put it in dic.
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
                // The row is skipped when its last field begins with "1".
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new ImpSkillTriggerCondtionConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.hpOperator = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                // Parsed with the invariant culture, so "0.3" gives 0.3 on any locale. An empty
                // cell gives 0.
                d.hpValue = System.Convert.ToDouble(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // A repeated id throws here, skipping the rest of the file and the OnConfLoaded
                // call.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
