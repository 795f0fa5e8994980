/*
 * Defines the abstract stat model shared by battle units and the NGUI routines that draw a unit
 * into a HeroIconScript slot. Subclasses supply identity, skills, GetProp and Clone. The base
 * derives a combat rating from the POW through CRT_MAG_GROW stats, weighted by PropTypes, plus the
 * levelled skills. Each RefreshUI variant hides the overlays it does not use and shows icon,
 * stars, level and grade border only for a unit with a positive ID. It then requests the icon
 * texture asynchronously with a normal or grayed shader, and the small Show/Set helpers toggle
 * single parts of an icon.
 */
using System;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

internal abstract class UnitProp
{
    /// <summary>
    /// Values run consecutively from POW = 1 to SKILL_COMBAT = 36. Loops here and in UnitPropAttr
    /// treat POW..CRT_MAG_GROW (1 to 28) as the stored stat range, so a stat inserted inside that
    /// span changes combat and comparisons. Here SKILL_COMBAT serves only as the key for the
    /// per-skill combat weight.
    /// </summary>
    public enum PropDef
    {
        POW = 1,
        INT,
        AGI,
        HP_MAX,
        ATK_PHY,
        ATK_MAG,
        DEF_PHY,
        DEF_MAG,
        CRT_PHY,
        CRT_MAG,
        HP_RES,
        EP_RES,
        DOG,
        NEG_PHY,
        NEG_MAG,
        VAM,
        HP_HEAL,
        EP_HEAL,
        POW_GROW,
        INT_GROW,
        AGI_GROW,
        HP_MAX_GROW,
        ATK_PHY_GROW,
        ATK_MAG_GROW,
        DEF_PHY_GROW,
        DEF_MAG_GROW,
        CRT_PHY_GROW,
        CRT_MAG_GROW,
        CUR_HP,
        CUR_EP,
        CUR_ATK_NOR,
        CUR_ATK_SKILL,
        CUR_ATK_HEAL,
        CUR_ATK_SPD,
        CUR_VAM_SKILL,

        SKILL_COMBAT,
    }

    /// <summary>
    /// Border sprites indexed by Grade - 1, clamped at 0; the 11 entries cover grades 1 to 11.
    /// </summary>
    private static string[] GRADE_BORDS = new string[] {
		"hero_white",
		"hero_green", "hero_green_1", 
		"hero_blue", "hero_blue_1", "hero_blue_2",
		"hero_purple", "hero_purple_1", "hero_purple_2", "hero_purple_3", "hero_purple_4",
	};

    #region public static
    /// <summary>
    /// Read from the first BattleInitConfig row on every access.
    /// </summary>
    public static double MAX_EP
    {
        get
        {
            return BattleInitConfig.arr[0].maxEP;
        }
    }
    #endregion

    #region public abstract

    public abstract long UID
    {
        get;
    }

    public abstract int ID
    {
        get;
    }

    public abstract int FigureID
    {
        get;
    }

    public abstract string Name
    {
        get;
    }

    public abstract string[] Icon
    {
        get;
    }

    public abstract string Desc
    {
        get;
    }

    public abstract int PropType
    {
        get;
    }

    public abstract int RowType
    {
        get;
    }

    public abstract int MainSkill
    {
        get;
    }

    public abstract int[] OtherSkill
    {
        get;
    }
    #endregion

    #region public virtual

    public virtual int SkinIdx
    {
        get;
        set;
    }

    public virtual int[] SkinsLevel
    {
        get;
        set;
    }

    public virtual int Level
    {
        get;
        set;
    }

    public virtual int Exp
    {
        get;
        set;
    }

    public virtual int Grade
    {
        get;
        set;
    }

    public virtual int Star
    {
        get;
        set;
    }

    public virtual bool Dead
    {
        get;
        set;
    }

    public virtual int HeroSkinMaxLevel
    {
        get;
        set;
    }

    /// <summary>
    /// Sums each stat from POW to CRT_MAG_GROW times its PropTypes combatParam, using 0 when the
    /// type has no entry. It then adds paramSkill * (level + lvHeroLimit) for the main skill and
    /// for each other skill with a level above 0, and truncates to int. Example: POW 10 with param
    /// 2 gives 20; a main skill at level 3 with lvHeroLimit 5 and paramSkill 1.5 adds 12; the
    /// result is 32. Every skill ID must exist in SkillConfig.dic, because it is read before the
    /// level check.
    /// </summary>
    public virtual int Combat
    {
        get
        {
            double result = 0;

            for (int i = (int)PropDef.POW; i <= (int)PropDef.CRT_MAG_GROW; ++i)
            {
                double param = PropTypes.dic.ContainsKey(i) ? PropTypes.dic[i].combatParam : 0;
                result += this.GetProp((PropDef)i) * param;
            }
            double paramSkill = PropTypes.dic[(int)PropDef.SKILL_COMBAT].combatParam;
            int lvSkill = this.GetSkillLv(MainSkill);
            SkillConfig conf = SkillConfig.dic[MainSkill];
            if (lvSkill > 0)
            {
                result += (paramSkill * (lvSkill + conf.lvHeroLimit));
            }

            foreach (int i in OtherSkill)
            {
                lvSkill = this.GetSkillLv(i);
                conf = SkillConfig.dic[i];
                if (lvSkill > 0)
                {
                    result += (paramSkill * (lvSkill + conf.lvHeroLimit));
                }
            }
            return (int)result;
        }
    }
    #endregion

    #region public virtual

    public virtual double CurHP
    {
        get;
        set;
    }

    public virtual double CurEP
    {
        get;
        set;
    }

    public virtual bool ShowBattleUI
    {
        get;
        set;
    }

    public virtual void OnBattleDead(Vector3 tk2dPos)
    {
    }
    #endregion

    #region abstract_method
    public abstract double GetProp(PropDef pt);
    public abstract int GetSkillLv(int skillID);
    public abstract UnitProp Clone();
    #endregion

    #region void
    /// <summary>
    /// Shorthand for the non-gray icon.
    /// </summary>
    public static void RefreshUI(HeroIconScript iconScript, UnitProp prop)
    {
        RefreshUI(iconScript, prop, false);
    }

    /// <summary>
    /// Draws a bare portrait from a figure config. Overlays, hint, select and level are hidden, and
    /// StarGrid is switched on and then hidden again by ShowStars. The border falls back to the
    /// first grade and only icon[0] is loaded.
    /// </summary>
    public static void RefreshUI(HeroIconScript iconScript, int figureID)
    {
        FigureUnitConfig conf = FigureUnitConfig.dic[figureID];

        if (iconScript.BossReviveTime != null)
        {
            NGUITools.SetActive(iconScript.BossReviveTime.gameObject, false);
        }
        if (iconScript.HpBar != null)
        {
            NGUITools.SetActive(iconScript.HpBar.gameObject, false);
        }
        if (iconScript.EpBar != null)
        {
            NGUITools.SetActive(iconScript.EpBar.gameObject, false);
        }
        if (iconScript.Death != null)
        {
            NGUITools.SetActive(iconScript.Death, false);
        }

        NGUITools.SetActive(iconScript.Icon.gameObject, conf != null);
        NGUITools.SetActive(iconScript.StarGrid.gameObject, conf != null);
        NGUITools.SetActive(iconScript.BGEx.gameObject, false);
        UnitProp.ShowHint(iconScript, false, false);
        UnitProp.ShowSelect(iconScript, false);
        UnitProp.ShowLv(iconScript, false);
        UnitProp.ShowStars(iconScript, false);
        iconScript.Bord.spriteName = GRADE_BORDS[0];

        if (conf != null && !string.IsNullOrEmpty(conf.icon[0]))
        {
            // The texture arrives in a callback; the Icon check skips widgets destroyed before it
            // arrives.
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon[0] + ".bundle"), delegate(Texture tex)
            {
                if (iconScript.Icon)
                {
                    Material iconMat = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    iconScript.Icon.material = iconMat;
                }
            });
        }
    }

    /// <summary>
    /// A slot counts as filled only when prop is non-null with an ID above 0; an empty slot hides
    /// icon, stars, border, background and the level box.
    /// </summary>
    public static void RefreshUI(HeroIconScript iconScript, UnitProp prop, bool gray)
    {
        if (iconScript.BossReviveTime != null)
        {
            NGUITools.SetActive(iconScript.BossReviveTime.gameObject, false);
        }
        if (iconScript.HpBar != null)
        {
            NGUITools.SetActive(iconScript.HpBar.gameObject, false);
        }
        if (iconScript.EpBar != null)
        {
            NGUITools.SetActive(iconScript.EpBar.gameObject, false);
        }
        if (iconScript.Death != null)
        {
            NGUITools.SetActive(iconScript.Death, false);
        }

        NGUITools.SetActive(iconScript.Icon.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.StarGrid.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.BGEx.gameObject, false);

        iconScript.Bord.gameObject.SetActive(prop != null && prop.ID > 0);
        iconScript.BG.gameObject.SetActive(prop != null && prop.ID > 0);

        UnitProp.ShowHint(iconScript, false, false);
        UnitProp.ShowSelect(iconScript, false);

        if (prop != null && prop.ID > 0)
        {
            // Five star widgets are expected; star i shows while i < Star, so Star 3 lights stars
            // 0 to 2, and repositionNow lays the grid out again.
            for (int i = 0; i < 5; ++i)
            {
                NGUITools.SetActive(iconScript.Stars[i].gameObject, i < prop.Star);
            }
            iconScript.StarGrid.repositionNow = true;

            iconScript.Level.text = "[b4dcf0]" + (prop.Level + prop.HeroSkinMaxLevel);
            // HeroSkinMaxLevel appears on both sides, so this reduces to Level >= the player's
            // HeroMaxLv. With a cap of 60, Level 60 and a skin bonus of 5, the label shows Max
            // instead of 65.
            if (prop.Level + prop.HeroSkinMaxLevel >= App.Prop.Player.HeroMaxLv + prop.HeroSkinMaxLevel)
            {
                iconScript.Level.text = "[ff6700]" + "Max";
            }

            // Grade 3 picks index 2, hero_green_1; grade 0 or below picks the first border.
            iconScript.Bord.spriteName = GRADE_BORDS[Math.Max(0, prop.Grade - 1)];

            // The icon array is indexed by SkinIdx, so the current skin decides which texture
            // bundle loads.
            if (!string.IsNullOrEmpty(prop.Icon[prop.SkinIdx]))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Icon[prop.SkinIdx] + ".bundle"), delegate(Texture tex)
                {
                    if (iconScript.Icon)
                    {
                        Material iconMat = UFRuntime.GetMaterial(tex,
                            Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
                        iconScript.Icon.material = iconMat;
                    }
                });
            }
        }
        else
        {
            UnitProp.ShowLv(iconScript, false);
        }
    }

    /// <summary>
    /// Like RefreshUI, but HpBar, EpBar and Death are always set here from CampHP, so all three
    /// widgets must be present. The level text here carries no colour markup and no Max cap.
    /// </summary>
    public static void RefresUIWithHp(HeroIconScript iconScript, HeroProp prop)
    {
        if (iconScript.BossReviveTime != null)
        {
            NGUITools.SetActive(iconScript.BossReviveTime.gameObject, false);
        }
        NGUITools.SetActive(iconScript.Icon.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.StarGrid.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.BGEx.gameObject, false);

        UnitProp.ShowHint(iconScript, false, false);
        UnitProp.ShowSelect(iconScript, false);

        if (prop != null && prop.ID > 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                NGUITools.SetActive(iconScript.Stars[i].gameObject, i < prop.Star);
            }
            iconScript.StarGrid.repositionNow = true;

            iconScript.Level.text = (prop.Level + prop.HeroSkinMaxLevel).ToString();
            iconScript.Bord.spriteName = GRADE_BORDS[Math.Max(0, prop.Grade - 1)];

            // A unit with CampHP 0 or less shows the death mark, hides both bars and gets the gray
            // shader; otherwise the bars show CampHPRate and CampEPRate.
            bool live = prop.CampHP > 0;
            NGUITools.SetActive(iconScript.HpBar.gameObject, live);
            NGUITools.SetActive(iconScript.EpBar.gameObject, live);
            NGUITools.SetActive(iconScript.Death, !live);
            if (live)
            {
                HeroProp p = prop;
                if (p != null)
                {
                    iconScript.HpBar.sliderValue = (float)p.CampHPRate;
                    iconScript.EpBar.sliderValue = (float)p.CampEPRate;
                }
            }

            bool gray = !live;
            if (!string.IsNullOrEmpty(prop.Icon[prop.SkinIdx]))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Icon[prop.SkinIdx] + ".bundle"), delegate(Texture tex)
                {
                    if (iconScript.Icon)
                    {
                        Material iconMat = UFRuntime.GetMaterial(tex,
                            Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
                        iconScript.Icon.material = iconMat;
                    }
                });
            }
        }
        else
        {
            iconScript.Bord.spriteName = GRADE_BORDS[0];
            UnitProp.ShowLv(iconScript, false);
        }
    }

    /// <summary>
    /// Boss-team slots replace the bars with a revive timer: HpBar and EpBar are hidden, and
    /// BossReviveTime and Death follow the revive check.
    /// </summary>
    public static void RefreshUIOfBossTeam(HeroIconScript iconScript, HeroProp prop)
    {
        if (iconScript.HpBar != null)
        {
            NGUITools.SetActive(iconScript.HpBar.gameObject, false);
        }
        if (iconScript.EpBar != null)
        {
            NGUITools.SetActive(iconScript.EpBar.gameObject, false);
        }

        NGUITools.SetActive(iconScript.Icon.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.StarGrid.gameObject, prop != null && prop.ID > 0);
        NGUITools.SetActive(iconScript.BGEx.gameObject, false);

        UnitProp.ShowHint(iconScript, false, false);
        UnitProp.ShowSelect(iconScript, false);

        if (prop != null && prop.ID > 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                NGUITools.SetActive(iconScript.Stars[i].gameObject, i < prop.Star);
            }
            iconScript.StarGrid.repositionNow = true;

            iconScript.Level.text = (prop.Level + prop.HeroSkinMaxLevel).ToString();
            iconScript.Bord.spriteName = GRADE_BORDS[Math.Max(0, prop.Grade - 1)];

            // reviveTime from config row 0 is multiplied by 1000 to compare with the millisecond
            // clock. With reviveTime 30 and 25000 ms since LastBossTime the hero is still down, so
            // Death and the timer show and the icon is grayed.
            bool live = (App.Clock.LocalUTCMillis - prop.LastBossTime) >= BossDataConfig.dic[0].reviveTime*1000;
            NGUITools.SetActive(iconScript.Death, !live);
            iconScript.BossReviveTime.gameObject.SetActive(!live);

            bool gray = !live;
            if (!string.IsNullOrEmpty(prop.Icon[prop.SkinIdx]))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Icon[prop.SkinIdx] + ".bundle"), delegate(Texture tex)
                {
                    if (iconScript.Icon)
                    {
                        Material iconMat = UFRuntime.GetMaterial(tex,
                            Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
                        iconScript.Icon.material = iconMat;
                    }
                });
            }
        }
        else
        {
            iconScript.Bord.spriteName = GRADE_BORDS[0];
            UnitProp.ShowLv(iconScript, false);
        }
    }

    /// <summary>
    /// Toggles the Level label's parent, so anything grouped with the number goes with it.
    /// </summary>
    public static void ShowLv(HeroIconScript iconScript, bool show)
    {
        NGUITools.SetActive(iconScript.Level.transform.parent.gameObject, show);
    }

    /// <summary>
    /// An unknown team level leaves the text unchanged; at or above that level's maxHeroLv the
    /// label reads Max.
    /// </summary>
    public static void SetLv(HeroIconScript iconScript, int teamLv, int lv)
    {
        if (!LevelConfig.dic.ContainsKey(teamLv))
        {
            return;
        }

        iconScript.Level.text = lv >= LevelConfig.dic[teamLv].maxHeroLv ? "[ff6700]" + "Max" : lv.ToString();
    }

    public static void ShowStars(HeroIconScript iconScript, bool show)
    {
        NGUITools.SetActive(iconScript.StarGrid.gameObject, show);
    }

    /// <summary>
    /// The sprite is chosen only when shown; lvRequired picks the first of the two sprites.
    /// </summary>
    public static void ShowHint(HeroIconScript iconScript, bool show, bool lvRequired)
    {
        NGUITools.SetActive(iconScript.Hint.gameObject, show);
        if (show)
        {
            iconScript.Hint.spriteName = lvRequired ? "zhuangbei_jia_1" : "zhuangbei_jia_2";
        }
    }

    /// <summary>
    /// Selection tints the icon through its colour, separately from the grayed shader that
    /// SetIconGray swaps in.
    /// </summary>
    public static void ShowSelect(HeroIconScript iconScript, bool show)
    {
        if (iconScript.Select != null)
        {
            NGUITools.SetActive(iconScript.Select.gameObject, show);
        }
        iconScript.Icon.color = show ? Color.gray : Color.white;
    }

    public static void ShowEpBar(HeroIconScript iconScript, bool show)
    {
        if (iconScript.EpBar != null)
        {
            NGUITools.SetActive(iconScript.EpBar.gameObject, show);
        }
    }

    /// <summary>
    /// Acts only once a texture is loaded, and builds a new material only when the wanted shader
    /// differs from the current one.
    /// </summary>
    public static void SetIconGray(HeroIconScript iconScript, bool gray)
    {
        if (iconScript.Icon.mainTexture)
        {
            string shaderName = gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored";
            if (iconScript.Icon.shader.name != shaderName)
            {
                Material iconMat = UFRuntime.GetMaterial(iconScript.Icon.mainTexture, Shader.Find(shaderName));
                iconScript.Icon.material = iconMat;
            }
        }
    }
    #endregion

    #region static method

    /// <summary>
    /// Growth stats print with one decimal and all others round to whole numbers; the bonus is
    /// appended in its own colour tag only when above 0. ATK_PHY_GROW 2.34 with bonus 0.5 prints
    /// 2.3 +0.5, while POW 120.6 with bonus 0 prints 121. PropTypes.dic must contain pt.
    /// </summary>
    public static string GetPropStr(PropDef pt, double value, double valueEx)
    {
        switch (pt)
        {
            case PropDef.HP_MAX_GROW:
            case PropDef.ATK_PHY_GROW:
            case PropDef.ATK_MAG_GROW:
            case PropDef.DEF_PHY_GROW:
            case PropDef.DEF_MAG_GROW:
            case PropDef.CRT_PHY_GROW:
            case PropDef.CRT_MAG_GROW:
                return "[ff4605]" + PropTypes.dic[(int)pt].desc + ": " + "[-][f0dcbe]" + value.ToString("F1") + "[-]" + (valueEx > 0 ? " [a0e119]+" + valueEx.ToString("F1") + "[-]" : string.Empty);
            default:
                return "[d2aa64]" + PropTypes.dic[(int)pt].desc + ": " + "[-][f0dcbe]" + value.ToString("F0") + "[-]" + (valueEx > 0 ? " [a0e119]+" + valueEx.ToString("F0") + "[-]" : string.Empty);
        }
    }

    /// <summary>
    /// Lists the same growth stats as the one-decimal branch of GetPropStr; keep the two switches
    /// in step.
    /// </summary>
    public static bool ShowDecimal(PropDef pt)
    {
        switch (pt)
        {
            case PropDef.HP_MAX_GROW:
            case PropDef.ATK_PHY_GROW:
            case PropDef.ATK_MAG_GROW:
            case PropDef.DEF_PHY_GROW:
            case PropDef.DEF_MAG_GROW:
            case PropDef.CRT_PHY_GROW:
            case PropDef.CRT_MAG_GROW:
                return true;
            default:
                return false;
        }
    }
    #endregion
}
