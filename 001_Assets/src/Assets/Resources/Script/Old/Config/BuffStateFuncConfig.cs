/*
 * Parses the buff-state table, whose rows set movement, skill use, damage intake, tint, scale and
 * immunities, into the static dic and arr. Load clears both and gives OnLoaded to
 * ConfFact.ReqConf. OnLoaded decrypts and splits each line, fills columns 0 to 18, stores the row
 * in both collections, then calls ConfFact.OnConfLoaded once all rows are read. PostInitDic
 * repopulates dic from arr.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityFramework.Resource;


[Serializable]
public class BuffStateFuncConfig {

    /// 配置的唯一id
    public int id;
    /// 专门为状态挡、免疫类使用
    public int buffStateType;
    /// 名字
    public string name;
    /// 是否可以移动
    public bool canMove;
    /// 是否可以使用物理技能
    public bool usePhysicSkill;
    /// 是否使用魔法技能
    public bool useMagicSkill;
    /// 是否可受到物理伤害
    public bool receivePhysicHurt;
    /// 是否可受到魔法伤害
    public bool receiveMagicHurt;
    /// 是否攻击自己阵营单位
    public bool attackOwnSide;
    /// 可聚焦
    public bool focusable;
    /// 要改变颜色
    public float[] color;
    /// 需要缩放
    public double scale;
    /// 状态动画名称
    public string stateAniName;
    /// 附带图片播放的状态图片名称
    public string[] figureNames;
    /// 状态光环
    public bool bossAureole;
    /// 免疫某个状态
    public int[] immuneStateIds;
    /// 禁止血条显示
    public bool forbidHp;
    /// 是否可以被打断
    public bool canBreak;
    /// 状态所占容量
    public double capacity;

    /// <summary>
    /// Rows are keyed by id, and a repeated id throws on Add.
    /// </summary>
    public static Dictionary<int, BuffStateFuncConfig> dic = new Dictionary<int, BuffStateFuncConfig>();
    public static List<BuffStateFuncConfig> arr = new List<BuffStateFuncConfig>();
    public static void Load() {
        // Clearing first lets Load run more than once without duplicate-key failures.
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BuffStateFuncConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Add throws on a key that is already present, so dic has to lack these ids beforehand.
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
                // A row whose final cell starts with "1" is skipped entirely.
                if (fieldArr.Length > 0 && fieldArr[fieldArr.Length - 1].StartsWith("1"))
                    continue; // comment line
                for (int i = 0; i < fieldArr.Length; ++i) {
                    fieldArr[i] = fieldArr[i].Replace(@"\u2c", ",");
                }
                var d = new BuffStateFuncConfig();
                d.id = System.Convert.ToInt32(fieldArr[0] == string.Empty ? "0" : fieldArr[0].Trim());
                d.buffStateType = System.Convert.ToInt32(fieldArr[1] == string.Empty ? "0" : fieldArr[1].Trim());
                d.name = fieldArr[2];
                // Each flag is true only when the trimmed cell is exactly "1"; an empty cell means
                // false.
                d.canMove = (fieldArr[3] == string.Empty ? false : fieldArr[3].Trim() == "1" ? true : false);
                d.usePhysicSkill = (fieldArr[4] == string.Empty ? false : fieldArr[4].Trim() == "1" ? true : false);
                d.useMagicSkill = (fieldArr[5] == string.Empty ? false : fieldArr[5].Trim() == "1" ? true : false);
                d.receivePhysicHurt = (fieldArr[6] == string.Empty ? false : fieldArr[6].Trim() == "1" ? true : false);
                d.receiveMagicHurt = (fieldArr[7] == string.Empty ? false : fieldArr[7].Trim() == "1" ? true : false);
                d.attackOwnSide = (fieldArr[8] == string.Empty ? false : fieldArr[8].Trim() == "1" ? true : false);
                d.focusable = (fieldArr[9] == string.Empty ? false : fieldArr[9].Trim() == "1" ? true : false);
                if (fieldArr[10] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[10].Split(',');
                }
                // Color components parse with InvariantCulture, so "1,0.5,0.5,1" gives four
                // floats. An empty entry leaves its component at 0.
                d.color = new float[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.color[i] = System.Convert.ToSingle(fieldEx[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                // An empty scale cell yields 0, not 1.
                d.scale = System.Convert.ToDouble(fieldArr[11] == string.Empty ? "0" : fieldArr[11].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // Text cells such as name and stateAniName are stored untrimmed.
                d.stateAniName = fieldArr[12];
                if (fieldArr[13] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[13].Split(',');
                }
                // A string array defaults to null, so an empty entry such as the middle one in
                // "a,,b" stays null. Filled entries keep their spaces because they are not
                // trimmed.
                d.figureNames = new string[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.figureNames[i] = fieldEx[i];
                }
                d.bossAureole = (fieldArr[14] == string.Empty ? false : fieldArr[14].Trim() == "1" ? true : false);
                if (fieldArr[15] == string.Empty) {
                    fieldEx = new string[0];
                } else { 
                    fieldEx = fieldArr[15].Split(',');
                }
                d.immuneStateIds = new int[fieldEx.Length];
                for (int i = 0; i < fieldEx.Length; ++i) {
                    if (fieldEx[i] == string.Empty)
                        continue;
                    d.immuneStateIds[i] = System.Convert.ToInt32(fieldEx[i].Trim());
                }
                d.forbidHp = (fieldArr[16] == string.Empty ? false : fieldArr[16].Trim() == "1" ? true : false);
                d.canBreak = (fieldArr[17] == string.Empty ? false : fieldArr[17].Trim() == "1" ? true : false);
                d.capacity = System.Convert.ToDouble(fieldArr[18] == string.Empty ? "0" : fieldArr[18].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                // The row goes into dic before arr, so a duplicate id throws before it reaches the
                // list.
                dic.Add(d.id, d);
                arr.Add(d);
            }
            ConfFact.OnConfLoaded();
        } catch (Exception ex) {
            // After an exception, rows parsed so far remain, the rest are dropped and OnConfLoaded
            // is skipped.
            Logger.LogException(ex);
        }
    }
}
