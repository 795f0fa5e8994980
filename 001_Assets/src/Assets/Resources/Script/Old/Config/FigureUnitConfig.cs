/*
 * Parses FigureUnitConfig.dk into static id-keyed rows. Each row holds a name and resource type,
 * string lists, two skill-id lists, float arrays for position, size and six anchors, two scale
 * values, two further strings and three flags. Load clears dic and arr and passes OnLoaded to
 * ConfFact.ReqConf. OnLoaded decodes each line and fills one FigureUnitConfig from cells 0 to 21
 * in fixed order. It adds that row to both collections and, after the last row, calls
 * ConfFact.OnConfLoaded. Any exception aborts the remaining rows and is only logged. PostInitDic
 * re-indexes arr into dic.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class FigureUnitConfig {

    public int id;
    public string name;
    public int resType;
    public string[] unitCollectionName;
    public string[] icon;
    public int[] skillIds;
    public int[] onlySkillIds;
    public float[] unitInitPos;
    public float[] unitSize;
    public double uiScale;
    public float battleScale;
    public float[] topAnchor;
    public float[] topLeftAnchor;
    public float[] topRightAnchor;
    public float[] leftAnchor;
    public float[] rightAnchor;
    public float[] midAnchor;
    public string heroVoice;
    public string deadSeName;
    public bool canRevive;
    public bool canMove;
    public bool EPBarColor;

    public static Dictionary<int, FigureUnitConfig> dic = new Dictionary<int, FigureUnitConfig>();
    public static List<FigureUnitConfig> arr = new List<FigureUnitConfig>();
    public static void Load() {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("FigureUnitConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Requires dic to lack arr's ids, because Dictionary.Add throws on a key already present, for
    /// example right after OnLoaded has added them.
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
            // Blank lines are skipped before decryption. This includes the empty string that '\n'
            // splitting leaves after a trailing newline.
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
                var d = new FigureUnitConfig();
                // A blank id cell becomes 0, so two rows with blank ids collide in dic.Add.
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                // Strings such as the name are stored untrimmed, and an empty cell gives an empty
                // string rather than null.
                d.name = fieldArr[1];
                d.resType = System.Convert.ToInt32(fieldArr[2] == string.Empty ? "0" : fieldArr[2].Trim());
                // Empty list cells give zero-length arrays, so callers see Length 0 rather than
                // null.
                if (fieldArr[3] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[3].Split(',');
                }
                d.unitCollectionName = new string[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    // In string lists an empty item stays null at its index, so "a,,c" gives ["a",
                    // null, "c"].
                    if (fieldEx[i] == string.Empty)
                        continue;
                    // String items are copied without Trim, unlike numeric items, which are
                    // trimmed before conversion.
                    d.unitCollectionName[i] = fieldEx[i];
                }
                if (fieldArr[4] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[4].Split(',');
                }
                d.icon = new string[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.icon[i] = fieldEx[i];
                }
                if (fieldArr[5] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[5].Split(',');
                }
                // skillIds and onlySkillIds come from cells 5 and 6 and are parsed independently.
                // Each item is trimmed and then converted with Convert.ToInt32.
                d.skillIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.skillIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[6] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[6].Split(',');
                }
                d.onlySkillIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.onlySkillIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                if (fieldArr[7] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[7].Split(',');
                }
                // Position and size floats use InvariantCulture, so "1.5,0.5" parses to [1.5, 0.5]
                // under any device locale. An empty item leaves 0.
                d.unitInitPos = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.unitInitPos[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[8] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[8].Split(',');
                }
                d.unitSize = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.unitSize[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                // uiScale is a double and battleScale a float, and both default to 0 when the cell
                // is empty.
                d.uiScale = System.Convert.ToDouble(fieldArr[9] == string.Empty ? "0" : fieldArr[9].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                d.battleScale = System.Convert.ToSingle(fieldArr[10] == string.Empty ? "0" : fieldArr[10].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                if (fieldArr[11] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[11].Split(',');
                }
                // The six anchor arrays share one pattern and may differ in length. Nothing here
                // checks their sizes.
                d.topAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.topAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[12] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[12].Split(',');
                }
                d.topLeftAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.topLeftAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[13] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[13].Split(',');
                }
                d.topRightAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.topRightAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[14] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[14].Split(',');
                }
                d.leftAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.leftAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[15] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[15].Split(',');
                }
                d.rightAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.rightAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if (fieldArr[16] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[16].Split(',');
                }
                d.midAnchor = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.midAnchor[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                // Cells 17 and 18 are copied verbatim. A row needs at least 22 cells, or the flag
                // reads below throw IndexOutOfRangeException.
                d.heroVoice = fieldArr[17];
                d.deadSeName = fieldArr[18];
                // Each flag is true only for a trimmed "1"; "0", "true" or an empty cell all give
                // false.
                d.canRevive = (fieldArr[19] == string.Empty ? false : fieldArr[19].Trim() == "1" ? true : false);
                d.canMove = (fieldArr[20] == string.Empty ? false : fieldArr[20].Trim() == "1" ? true : false);
                d.EPBarColor = (fieldArr[21] == string.Empty ? false : fieldArr[21].Trim() == "1" ? true : false);
                // dic.Add throws on a repeated id. The catch logs it, and OnConfLoaded is then not
                // called.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            // Reached only when every row parsed, after all rows are in dic and arr.
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // Logs the exception. Rows added before the failure stay in dic and arr.
            Logger.LogException(ex);
        }
    }
}
