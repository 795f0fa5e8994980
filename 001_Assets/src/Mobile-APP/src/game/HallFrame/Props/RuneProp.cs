/*
 * Holds one rune instance from the server (slot index, config id and accumulated exp) and, in
 * ParseWrap, derives its level and property value from the RuneConfig thresholds. Two static
 * helpers draw a RunestoneItemNGUI slot. RefreshUI shows a filled slot with a grade border.
 * RefreshNull shows an empty slot with its lock state and a background chosen by type.
 * ColorFulName wraps the config name in an NGUI colour tag chosen by grade.
 */
using UnityFramework.Runtime;
using UnityFramework.Resource;
using UnityEngine;

/// <summary>
/// 宝石信息
/// </summary>
internal class RuneProp
{
    private int _idx;
    private int _runeId;//配置ID
    private int _exp;
    /// <summary>
    /// _Lv and _Prop are set only when the rune id exists in RuneConfig; otherwise they keep their
    /// earlier values.
    /// </summary>
    private int _Lv;
    private int _Prop;

    public RuneProp()
    {

    }
    //**更新ui
    public static void RefreshUI(RunestoneItemNGUI script, RuneProp prop)
    {  
        NGUITools.SetActive(script.IconSprite.gameObject, true);      
        Debug.Log(prop.RuneId);       
        // Needs Conf to be non-null; the grade switch below reads it again.
        script.IconSprite.spriteName = prop.Conf.icon;
        //**品质
        switch (prop.Conf.grade)
        {
            // Grades 1 to 4 each get their own border sprite; any other grade falls to the default
            // border.
            case 1:
                {
                    script.BordSprite.spriteName = "fw_k_w2"; 
                    break;
                }
            case 2:
                {
                    script.BordSprite.spriteName = "fw_k_g2"; 
                    break;
                }
            case 3:
                {
                    script.BordSprite.spriteName = "fw_k_b2";
                    break;
                }
            case 4:
                {
                    script.BordSprite.spriteName = "fw_k_p2"; 
                    break;
                }
            default:
                {
                    script.BordSprite.spriteName = "fw_k_m2"; 
                    break;
                }
        }
        // A filled slot always hides the lock and selection overlays.
        NGUITools.SetActive(script.LockSprite.gameObject, false);
        NGUITools.SetActive(script.SelectedSprite.gameObject, false);
    }
    //**空位ui
    public static void RefreshNull(RunestoneItemNGUI script, int type, HeroProp hero, int index,bool canClick)
    {
        // The slot is greyed only when a hero is given and its SkinAddedLevel is below the
        // requirement for this slot index; index must lie within runeLvRequired.
        bool isGrey = hero != null && hero.SkinAddedLevel < hero.Conf.runeLvRequired[index];
        NGUITools.SetActive(script.SelectedSprite.gameObject, false);                     
        NGUITools.SetActive(script.LockSprite.gameObject, isGrey);
        NGUITools.SetActive(script.IconSprite.gameObject,false);         
        NGUITools.SetActive(script.BordSprite.gameObject, true);
        NGUITools.SetActive(script.BGSprite.gameObject, true);
        // With no hero, the slot can be clicked only when canClick is true.
        script.collider.enabled = hero != null || canClick;
        script.BordSprite.spriteName = "fw_k_m1";
        //**底色背景
        switch (type)
        {
            // Types 1 to 4 pick a background colour; type 3 and every other value share the same
            // background sprite.
            case 1: 
                script.BGSprite.spriteName = "fwd_r"; 
                break;
            case 2: 
                script.BGSprite.spriteName = "fwd_y"; 
                break;
            case 3: 
                script.BGSprite.spriteName = "fwd_b"; 
                break;
            case 4: 
                script.BGSprite.spriteName = "fwd_p"; 
                break;
            default: 
                script.BGSprite.spriteName = "fwd_b"; 
                break;
        }

    }

    public int Idx
    {
        get { return _idx; }
    }

    public int RuneId
    {
        get { return _runeId; }
        set { _runeId = value; }
    }

    public int Exp
    {
        get { return _exp; }
    }

    public int Lv
    {
        get { return _Lv; }
    }

    public int Prop
    {
        get { return _Prop; }
    }

    /// <summary>
    /// 配置名称(根据品质决定颜色）
    /// </summary>
    public string ColorFulName
    {
        get
        {
            // Grades 1 to 4 get an opening colour tag and a closing [-]; other grades return the
            // plain name. Conf must be non-null.
            switch (Conf.grade)
            {
                case 1:
                    return "[ccbfa9]" + Conf.name + "[-]";
                case 2:
                    return "[b6d031]" + Conf.name + "[-]";
                case 3:
                    return "[31b5d0]" + Conf.name + "[-]";
                case 4:
                    return "[c028e5]" + Conf.name + "[-]";
                default:
                    return Conf.name;
            }
        }
    }

    public RuneConfig Conf
    {
        // Null when the rune id has no config row.
        get { return RuneConfig.dic.ContainsKey(_runeId) ? RuneConfig.dic[_runeId] : null; }
    }

    public void ParseWrap(RuneWrap wrap)
    {
        _idx = wrap.idx;
        _runeId = wrap.runeId;
        _exp = wrap.exp;
        // The level is the number of leading energyRequired thresholds reached: with {0, 100, 250}
        // and exp 120, i stops at 2, so Lv is 2 and Prop is propValue[1].
        int i = 0;
        if (RuneConfig.dic.ContainsKey(_runeId))
        {
            RuneConfig c = RuneConfig.dic[_runeId];
            while (i < c.energyRequired.Length && _exp >= c.energyRequired[i])
            {
                i++;
            }
            _Lv = i;
            // The property index is Lv - 1, so exp must reach at least the first threshold, and
            // propValue needs an entry for each level.
            _Prop = c.propValue[_Lv - 1];
        }
    }
}
