/*
 * Holds a monster's battle state on top of the MonsterConfig entry chosen by its ID. Most
 * read-only properties look that entry up on every access and fall back to defaults when the ID
 * has no entry. ResetProp copies the config's parallel propIDs/propValues arrays into a private
 * table that GetProp reads. It also sets current HP and EP, either from that table or from another
 * instance, which is how Clone carries state over. OnBattleDead pays coins and drop items into the
 * active battle state and frame, then empties the drop list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

internal class MonsterProp : UnitProp
{
    #region filed
    private int _id;
    private List<ItemProp> _itemsOnDead;
    private long _uid;
    private int _skinIdx;
    private double _curHP;
    private double _curEP;
    private Dictionary<PropDef, double> _propDic = new Dictionary<PropDef, double>();
    #endregion

    #region constructorMethod
    public MonsterProp() {}

    /// <summary>
    /// The skin index comes from the config before ResetProp runs, and ResetProp(true, null) starts
    /// HP at the HP_MAX entry and EP at the config's initialEp.
    /// </summary>
    public MonsterProp(int monsterID)
    {
        _id = monsterID;
        _skinIdx = Conf.skinIdx;
        ResetProp(true, null);
    }
    #endregion

    #region override
    public override long UID
    {
        get { return _uid; }
    }

    public void SetUID(long uid)
    {
        _uid = uid;
    }

    public override int ID
    {
        get { return _id; }
    }

    /// <summary>
    /// Looked up again on each access, so every derived property follows the current ID; an ID
    /// missing from MonsterConfig.dic yields null, and the properties below fall back to their
    /// defaults.
    /// </summary>
    public MonsterConfig Conf
    {
        get { return MonsterConfig.dic.ContainsKey(ID) ? MonsterConfig.dic[ID] : null; }
    }

    public override int FigureID
    {
        get { return Conf != null ? Conf.figureID : 0; }
    }

    public override string Name
    {
        get { return Conf != null ? Conf.name : string.Empty; }
    }

    public override string[] Icon
    {
        get { return FigureConf != null ? FigureConf.icon : new string[0]; }
    }

    public override string Desc
    {
        get { return Conf != null ? Conf.desc : string.Empty; }
    }

    public override int PropType
    {
        get { return Conf != null ? Conf.propType : 0; }
    }

    public override int RowType
    {
        get { return Conf != null ? Conf.rowType : 0; }
    }

    public override int MainSkill
    {
        get { return Conf != null ? Conf.mainSkillID : 0; }
    }

    public override int[] OtherSkill
    {
        get { return Conf != null ? Conf.otherSkillIDs : null; }
    }

    public override int Grade
    {
        get { return Conf != null ? Conf.grade : 1; }
    }

    public override int Star
    {
        get { return Conf != null ? Conf.star : 1; }
    }

    public override int Level
    {
        get { return Conf != null ? Conf.level : 1; }
    }

    public override int SkinIdx
    {
        get { return _skinIdx; }
        set { _skinIdx = value; }
    }
    #endregion

    #region private get surface
    private FigureUnitConfig FigureConf
    {
        get { return Conf != null ? FigureUnitConfig.dic[Conf.figureID] : null; }
    }
    #endregion

    #region public get surface
    public override double CurHP
    {
        get { return _curHP; }
        set { _curHP = value; }
    }

    public override double CurEP
    {
        get { return _curEP; }
        set { _curEP = value; }
    }

    public int CoinOnDead
    {
        get { return Conf != null ? Conf.coinOnDead : 0; }
    }

    /// <summary>
    /// Clears the property table and refills it from the config's two parallel arrays, so
    /// propIDs[i] pairs with propValues[i]; Add throws if an ID appears twice. With isInit set, HP
    /// starts at GetProp(HP_MAX), so a config listing HP_MAX as 500 starts the monster at 500;
    /// otherwise HP and EP are copied from srcProp. With no config the table stays empty and HP and
    /// EP keep their previous values.
    /// </summary>
    public void ResetProp(bool isInit, MonsterProp srcProp)
    {
        _propDic.Clear();
        if (Conf != null)
        {
            for (int i = 0; i < Conf.propIDs.Length; ++i)
            {
                _propDic.Add((PropDef)Conf.propIDs[i], Conf.propValues[i]);
            }

            CurHP = isInit ? this.GetProp(PropDef.HP_MAX) : srcProp.CurHP;
            CurEP = isInit ? Conf.initialEp : srcProp.CurEP;
        }
    }

    /// <summary>
    /// Stores the caller's list itself rather than a copy, and OnBattleDead later clears that list.
    /// </summary>
    public void SetDeadItems(List<ItemProp> items)
    {
        _itemsOnDead = items;
    }
    #endregion

    #region void

    /// <summary>
    /// Any property not listed in the config reads as 0.
    /// </summary>
    public override double GetProp(PropDef pt)
    {
        return _propDic.ContainsKey(pt) ? _propDic[pt] : 0;
    }

    /// <summary>
    /// The main skill is checked first; other skills are matched by position, so otherSkillIDs[i]
    /// takes its level from otherSkillLvs[i]. A skill the monster does not have returns 0.
    /// </summary>
    public override int GetSkillLv(int skillID)
    {
        if (skillID == MainSkill)
        {
            return Conf.mainSkillLv;
        }
        else
        {
            for (int i = 0; i < OtherSkill.Length; ++i)
            {
                if (OtherSkill[i] == skillID)
                {
                    return Conf.otherSkillLvs[i];
                }
            }
            return 0;
        }
    }

    public override void OnBattleDead(Vector3 tk2dPos)
    {
        base.OnBattleDead(tk2dPos);

        if (Conf != null)
        {
            // Rewards go only to a running battle; outside a BattleState the method returns here
            // and the drop list is left untouched.
            BattleState state = App.State.ActivedState as BattleState;
            if (state == null)
            {
                return;
            }

            state.CoinGotten += Conf.coinOnDead;
            if (_itemsOnDead != null && _itemsOnDead.Count > 0)
            {
                // AddRange copies the entries into the state's list, so clearing _itemsOnDead
                // below does not remove them there.
                state.ItemsGotten.AddRange(_itemsOnDead);
            }

            BattleFrame bFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;
            if (bFrame != null)
            {
                bFrame.RefreshCoinGotten();
                if (_itemsOnDead != null && _itemsOnDead.Count > 0)
                {
                    Vector3 pos = tk2dPos;
                    // Converts the world position to screen pixels, rescales to a 1136x640 layout
                    // and moves the origin to the centre. On a 2272x1280 screen, pixel (1136, 640)
                    // becomes (568, 320) and then (0, 0).
                    Vector3 point = BattleApp.aCam.GetMainCamera().WorldToScreenPoint(tk2dPos);
                    point.x *= 1136.0f / Screen.width;
                    point.y *= 640.0f / Screen.height;
                    point.x -= 0.5f * 1136.0f;
                    point.y -= 0.5f * 640.0f;
                    pos = point;

                    bFrame.ShowChest(_itemsOnDead, pos);
                }
            }

            // Emptying the drops means a repeated call pays the coins again but no longer adds or
            // shows the items.
            if (_itemsOnDead != null)
            {
                _itemsOnDead.Clear();
            }
        }
    }

    /// <summary>
    /// Builds a copy with its own drop list and takes HP and EP from this instance through
    /// ResetProp(false, this). EP is zeroed first, so it stays 0 when the ID has no config.
    /// </summary>
    public override UnitProp Clone()
    {
        MonsterProp prop = new MonsterProp();

        prop._curEP = 0;
        prop._uid = _uid;
        prop._id = _id;
        prop._skinIdx = _skinIdx;
        prop._itemsOnDead = new List<ItemProp>();
        if (_itemsOnDead != null)
        {
            prop._itemsOnDead.AddRange(_itemsOnDead);
        }

        prop.ResetProp(false, this);

        return prop;
    }
    #endregion
}
