/*
 * Loads the hero table: each kept line becomes an entry with an id, text fields, several int
 * settings, six int lists and one string list, stored in the shared dic and arr. Load clears both
 * and requests the file; OnLoaded parses line by line and calls ConfFact.OnConfLoaded once, after
 * the final line. The first row that throws, from a missing column, bad number or repeated id, is
 * logged and ends the whole parse.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class HeroConfig {

    public int id;
    public string name;
    public string desc;
    public int figureID;
    public int propType;
    public int rowType;
    public bool gender;
    public int initStar;
    public int mainSkillID;
    public int[] otherSkillIDs;
    public string[] card;
    public string cardName;
    public int[] heroSkinId;
    public int[] gradeIDs;
    public int[] starIDs;
    public int[] runeType;
    public int[] runeLvRequired;
    public int unlockItemID;
    public int unlockItemCount;
    public int returnCount;

    /// <summary>
    /// dic and arr always receive the same entries in the same order, since both Adds sit together
    /// at the end of each row.
    /// </summary>
    public static Dictionary<int, HeroConfig> dic = new Dictionary<int, HeroConfig>();
    public static List<HeroConfig> arr = new List<HeroConfig>();
    public static void Load() {
        dic.Clear();
        // Resetting both before requesting keeps a second Load from tripping on duplicate ids or
        // appending a second copy of every hero.
        arr.Clear();
        ConfFact.ReqConf("HeroConfig.dk", OnLoaded);
    }
    public static void PostInitDic() {
        // Adds every arr entry to dic by id; it throws on the first id dic already holds, so it
        // needs a dic without those ids.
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
                // The whole line is decrypted first and only then split on commas; columns are
                // read by fixed index from 0 through 19.
                fieldArr = DesUtil.Decrypt(line).Split(',');
                // The test reads the last field whatever it is: if a row stops at column 19,
                // returnCount decides, so a returnCount of 10 would drop the row.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    // Applied to every field, so list columns and text columns alike get real
                    // commas back before parsing.
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new HeroConfig();
                // Columns 0 to 8 map to id, name, desc, figureID, propType, rowType, gender,
                // initStar and mainSkillID; empty int cells read as 0.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.name = fieldArr[1];
                d.desc = fieldArr[2];
                d.figureID = System.Convert.ToInt32(fieldArr[3] == string.Empty ? "0" : fieldArr[3].Trim());
                d.propType = System.Convert.ToInt32(fieldArr[4] == string.Empty ? "0" : fieldArr[4].Trim());
                d.rowType = System.Convert.ToInt32(fieldArr[5] == string.Empty ? "0" : fieldArr[5].Trim());
                // gender is true only for a trimmed "1"; an empty cell or any other text gives
                // false.
                d.gender = (fieldArr[6] == string.Empty ? false : fieldArr[6].Trim() == "1" ? true : false);
                d.initStar = System.Convert.ToInt32(fieldArr[7] == string.Empty ? "0" : fieldArr[7].Trim());
                d.mainSkillID = System.Convert.ToInt32(fieldArr[8] == string.Empty ? "0" : fieldArr[8].Trim());
                if (fieldArr[9] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[9].Split(',');
                }
                d.otherSkillIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.otherSkillIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[10] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[10].Split(',');
                }
                // Unlike the int lists, card keeps its items untrimmed, and an empty item stays
                // null rather than 0: "a,,b" gives ["a", null, "b"].
                d.card = new string[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.card[i] = fieldEx[i];
                }
                // cardName sits between the two list columns 10 and 12 and is stored raw, spaces
                // included.
                d.cardName = fieldArr[11];
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                // heroSkinId, gradeIDs and starIDs in columns 12 to 14 follow the same rule: an
                // empty cell gives a zero-length array, and empty items are left at 0.
                d.heroSkinId = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.heroSkinId[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[13] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[13].Split(',');
                }
                d.gradeIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.gradeIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[14] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[14].Split(',');
                }
                d.starIDs = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.starIDs[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[15] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[15].Split(',');
                }
                // runeType and runeLvRequired are parsed separately from columns 15 and 16, so
                // their lengths come from their own cells and nothing here makes them equal.
                d.runeType = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.runeType[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[16] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[16].Split(',');
                }
                d.runeLvRequired = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.runeLvRequired[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                // Columns 17 to 19 are the last data fields, so every row needs at least 20 fields
                // or an index error ends the parse here.
                d.unlockItemID = System.Convert.ToInt32(fieldArr[17] == string.Empty ? "0" : fieldArr[17].Trim());
                d.unlockItemCount = System.Convert.ToInt32(fieldArr[18] == string.Empty ? "0" : fieldArr[18].Trim());
                d.returnCount = System.Convert.ToInt32(fieldArr[19] == string.Empty ? "0" : fieldArr[19].Trim());
                // A repeated id throws at dic.Add; because arr.Add comes after it, the duplicate
                // reaches neither collection, but all later rows are lost.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Only reached when every row succeeded, so one bad hero row keeps ConfFact from ever
            // counting this table.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // Exceptions are logged and swallowed, so callers see no error beyond a counter that
            // never rises.
            Logger.LogException(ex);
        }
    }
}
