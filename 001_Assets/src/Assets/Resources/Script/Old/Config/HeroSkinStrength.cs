/*
 * Loads the hero skin strength table into the static dic (by id) and arr (file order). Load clears
 * both and requests HeroSkinStrength.dk from ConfFact. OnLoaded then decrypts each line, splits it
 * into fields and builds one record per row. It reports back through ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class HeroSkinStrength {

    public int id;
    public int levelHero;
    public int costItemID;
    public int costItemCount;
    public int costGold;

    public static Dictionary<int, HeroSkinStrength> dic = new Dictionary<int, HeroSkinStrength>();
    public static List<HeroSkinStrength> arr = new List<HeroSkinStrength>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("HeroSkinStrength.dk", OnLoaded);
    }
    /// <summary>
    /// Rebuilds dic from arr; dic must not yet hold these ids, since Dictionary.Add throws on a
    /// duplicate key.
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
                var d = new HeroSkinStrength();
                // An empty field becomes 0; for example the row 3,10,2001,5,500 gives id 3,
                // levelHero 10, costItemID 2001, costItemCount 5 and costGold 500.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.levelHero = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.costItemID = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                d.costItemCount = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                d.costGold = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                // A second row with the same id makes this Add throw; the catch logs it, later
                // rows are not loaded and OnConfLoaded is not called.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            Logger.LogException(ex);
        }
    }
}
