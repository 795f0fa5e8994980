/*
 * Parses the skill table into arr, in file order, and dic, keyed by id, through the same Load,
 * OnLoaded and PostInitDic path as the other config tables. Each line is decrypted, split on
 * commas and read by fixed position from column 0 to 29 as ints, invariant-culture doubles,
 * "1"-flags and three comma lists. OnLoaded calls ConfFact.OnConfLoaded only when every line
 * parses. The first exception ends the load and is logged.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ImpSkillConfig {

    public int id;
    public int skillTypeId;
    public int targetSelectorId;
    public int[] bulletIds;
    public int[] buffIds;
    public int[] beHitIds;
    public double buffHitRate;
    public int callUnitFigureId;
    public double callUnitAttriFixed;
    public bool callUnitEpEqualCaller;
    public bool canReplaceCaller;
    public bool canBreak;
    public int ImpSkillTriggerCondtionId;
    public int sinceFrameTrigger;
    public bool triggerLimit;
    public bool isAdvanceImpSkill;
    public double targetEPRet;
    public double skillVam;
    public double skillEPRet;
    public bool targetsToBeHits;
    public bool targetsToBullets;
    public bool skillAddHp;
    public double skillConst;
    public double skillBaseHurt;
    public double skillPerValue;
    public int triggerSkillId;
    public int triTriggerCond;
    public double triggerRate;
    public int triggerToImpUnitSkillID;
    public bool exceptTargets;

    /// <summary>
    /// Filled by OnLoaded as each row is parsed, and also by PostInitDic from arr.
    /// </summary>
    public static Dictionary<int, ImpSkillConfig> dic = new Dictionary<int, ImpSkillConfig>();
    public static List<ImpSkillConfig> arr = new List<ImpSkillConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        // Both collections are cleared before the request, so a reload does not mix old rows with
        // new ones.
        ConfFact.ReqConf("ImpSkillConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        // Adding an id that OnLoaded already stored throws, so this only works on an emptied dic.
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
                // An empty string, such as the one after a trailing newline, is skipped before
                // decryption.
                if (line.Length <= 0)
                    continue;
                // Columns are read by position up to index 29. A line that yields fewer fields
                // throws IndexOutOfRangeException, which the catch logs, and the load stops there.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // The check reads the start of whatever the final field is, so it depends on how
                // many columns the line has.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new ImpSkillConfig();
                // An empty numeric cell becomes 0. Non-numeric text throws FormatException and
                // ends the load the same way.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.skillTypeId = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.targetSelectorId = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                if (fieldArr[3] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[3].Split(',');
                }
                d.bulletIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.bulletIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                d.buffIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.buffIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[5] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[5].Split(',');
                }
                d.beHitIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.beHitIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // Doubles use the invariant culture, so "0.25" reads as a quarter whatever the
                // device locale. The ToInt32 calls pass no culture.
                d.buffHitRate = System.Convert.ToDouble(fieldArr[6] == string.Empty ? "0" : fieldArr[6].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.callUnitFigureId = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                d.callUnitAttriFixed = System.Convert.ToDouble(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // A flag is true only when its trimmed cell is exactly "1". "0", "true", "2" and
                // an empty cell all give false.
                d.callUnitEpEqualCaller = (fieldArr[9] == string.Empty ? false : fieldArr[9].Trim() == "1" ? true : false);
                d.canReplaceCaller = (fieldArr[10] == string.Empty ? false : fieldArr[10].Trim() == "1" ? true : false);
                d.canBreak = (fieldArr[11] == string.Empty ? false : fieldArr[11].Trim() == "1" ? true : false);
                // Columns 12 and 13 are plain ints, placed between the flag groups in the fixed
                // column order.
                d.ImpSkillTriggerCondtionId = System.Convert.ToInt32(fieldArr[12] == string.Empty ? "0" : fieldArr[12].Trim());
                d.sinceFrameTrigger = System.Convert.ToInt32(fieldArr[13] == string.Empty ? "0" : fieldArr[13].Trim());
                d.triggerLimit = (fieldArr[14] == string.Empty ? false : fieldArr[14].Trim() == "1" ? true : false);
                d.isAdvanceImpSkill = (fieldArr[15] == string.Empty ? false : fieldArr[15].Trim() == "1" ? true : false);
                d.targetEPRet = System.Convert.ToDouble(fieldArr[16] == string.Empty ? "0" : fieldArr[16].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.skillVam = System.Convert.ToDouble(fieldArr[17] == string.Empty ? "0" : fieldArr[17].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.skillEPRet = System.Convert.ToDouble(fieldArr[18] == string.Empty ? "0" : fieldArr[18].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.targetsToBeHits = (fieldArr[19] == string.Empty ? false : fieldArr[19].Trim() == "1" ? true : false);
                d.targetsToBullets = (fieldArr[20] == string.Empty ? false : fieldArr[20].Trim() == "1" ? true : false);
                d.skillAddHp = (fieldArr[21] == string.Empty ? false : fieldArr[21].Trim() == "1" ? true : false);
                d.skillConst = System.Convert.ToDouble(fieldArr[22] == string.Empty ? "0" : fieldArr[22].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.skillBaseHurt = System.Convert.ToDouble(fieldArr[23] == string.Empty ? "0" : fieldArr[23].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.skillPerValue = System.Convert.ToDouble(fieldArr[24] == string.Empty ? "0" : fieldArr[24].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.triggerSkillId = System.Convert.ToInt32(fieldArr[25] == string.Empty ? "0" : fieldArr[25].Trim());
                d.triTriggerCond = System.Convert.ToInt32(fieldArr[26] == string.Empty ? "0" : fieldArr[26].Trim());
                d.triggerRate = System.Convert.ToDouble(fieldArr[27] == string.Empty ? "0" : fieldArr[27].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.triggerToImpUnitSkillID = System.Convert.ToInt32(fieldArr[28] == string.Empty ? "0" : fieldArr[28].Trim());
                d.exceptTargets = (fieldArr[29] == string.Empty ? false : fieldArr[29].Trim() == "1" ? true : false);
                // A repeated id makes dic.Add throw before arr.Add, so that record lands in
                // neither collection and the remaining lines are not read.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Reached only after every line has parsed without an exception.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // The exception is only logged. Rows parsed before the failure stay in arr and dic,
            // and OnConfLoaded is not called.
            Logger.LogException(ex);
        }
    }
}
