/*
 * Models player units for team and battle screens: teams with five hero slots, heroes, and
 * summoned units copied from a source unit. TeamProp fills its slots from a server team wrap or
 * from a UID list, looking each hero up through App.Prop first. HeroProp stores progression data
 * such as exp, grade, star, skin levels, equipment exp, skills and runes. It keeps three cached
 * attribute tables that ResetProp rebuilds, and GetProp sums those tables with rune bonuses.
 * CallUnitProp copies a source unit's level, skin, skill levels and base attributes once, when it
 * is constructed. On both unit types, setting CurHP or CurEP stores the value and then refreshes
 * the battle frame if that frame is active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a team ID and exactly five hero slots. Empty slots stay null, and HasHero skips them.
/// </summary>
class TeamProp
{
    private int _id = 0;
    /// <summary>
    /// Neither ParseWrap overload resizes this array. Input beyond five heroes is ignored, and
    /// shorter input leaves the trailing slots null.
    /// </summary>
    private HeroProp[] _heros = new HeroProp[5];

    public TeamProp()
    {
        

    }
    public TeamProp(int id)
    {
        _id = id;
    }
    public int ID
    {
        get
        {
            return _id;
        }
    }
    public HeroProp[] Heros
    {
        get
        {
            return _heros;
        }
    }

    /// <summary>
    /// Rebuilds all five slots from a server team. Each slot is cleared first, then filled from the
    /// wrap's hero at the same index.
    /// </summary>
    public void ParseWrap(TeamWrap wrap)
    {
        _id = wrap.teamID;
        for (int i = 0; i < _heros.Length; i++)
        {
            _heros[i] = null;
            if (i < wrap.heros.Length)
            {
                // The lookup by UID runs first. Only when it yields null is a standalone HeroProp
                // parsed from the wrap's own hero data.
                _heros[i] = App.Prop.GetHeroByUID(wrap.heros[i].uid);
                if (_heros[i] == null)
                {
                    _heros[i] = new HeroProp();
                    // This fallback hero is not registered anywhere by this code, so it exists
                    // only in this team slot.
                    _heros[i].ParseWrap(wrap.heros[i]);
                }
            }
        }
    }

    /// <summary>
    /// Linear scan over all five slots. Null slots are skipped, so a fully cleared team returns
    /// false for any uid.
    /// </summary>
    public bool HasHero(long uid)
    {
        for (int i = 0; i < Heros.Length; i++)
        {
            if (Heros[i] != null && Heros[i].UID == uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the slots from raw UIDs. Unlike the wrap overload, a UID that App.Prop cannot
    /// resolve leaves its slot null instead of creating a placeholder hero.
    /// </summary>
    public void ParseWrap(int teamId, long[] heroIds)
    {
        _id = teamId;
        for (int i = 0; i < _heros.Length; i++)
        {
            _heros[i] = null;
            // Example: heroIds of length 3 can fill slots 0 to 2 at most, and slots 3 and 4 stay
            // null.
            HeroProp prop = i < heroIds.Length ? App.Prop.GetHeroByUID(heroIds[i]) : null;
            if (prop != null)
            {
                _heros[i] = prop;
            }
        }
    }
}

/// <summary>
/// A summoned unit whose attributes are frozen copies of the unit that created it. Its skill set is
/// chosen by the figure configuration of the summoned figure, not by the source.
/// </summary>
class CallUnitProp : UnitProp
{
    private long _uid;
    private int _figureID;
    private int _level;
    private int _skinIdx;
    private Dictionary<int, int> _skillDic = new Dictionary<int, int>();
    /// <summary>
    /// GetProp reads only this copied table, so a summoned unit never recomputes grade, star or
    /// equipment bonuses.
    /// </summary>
    private Dictionary<PropDef, double> _propDic = new Dictionary<PropDef, double>();
    private double _curHP;
    private double _curEP;

    /// <summary>
    /// Used only by Clone, which assigns every field itself.
    /// </summary>
    private CallUnitProp()
    {
    }
    /// <summary>
    /// _figureID must be assigned before the skill loops, because FigureConf looks the config up by
    /// it.
    /// </summary>
    public CallUnitProp(long uid,int figureID,UnitProp srcUnit)
    {
        _uid = uid;
        _figureID = figureID;
        _skinIdx = srcUnit.SkinIdx;
        _level = srcUnit.Level;

        // Each skill in the figure's skillIds is copied at the level the source unit has for it. A
        // level of 0 or less means the source lacks the skill, so it is left out.
        for (int i = 0; i < FigureConf.skillIds.Length; i++)
        {
            int lv = srcUnit.GetSkillLv(FigureConf.skillIds[i]);
            if (lv > 0)
            {
                _skillDic.Add(FigureConf.skillIds[i], lv);   
            }
        }

        // onlySkillIds are granted at the source's unit level. An ID that the previous loop
        // already added is skipped, which keeps Dictionary.Add from throwing on a duplicate key.
        for (int i = 0; i < FigureConf.onlySkillIds.Length; i++)
        {
            if (!_skillDic.ContainsKey(FigureConf.onlySkillIds[i]))
            {
                _skillDic.Add(FigureConf.onlySkillIds[i], srcUnit.Level);
            }
        }

        // Every integer from HP_MAX through CRT_MAG inclusive is cast to PropDef and copied.
        // Attributes outside that range later read back as 0.
        for (int i = (int)PropDef.HP_MAX; i <= (int)PropDef.CRT_MAG; i++)
        {
            _propDic.Add((PropDef)i, srcUnit.GetProp((PropDef)i));
        }

        // The unit starts at full health. The assignment goes through the setter, so an active
        // battle frame is refreshed at once. CurEP keeps its default of 0.
        CurHP = GetProp(PropDef.HP_MAX);
    }

    private FigureUnitConfig FigureConf
    {
        get
        {
            // Returns null when the figure ID has no config entry.
            return FigureUnitConfig.dic.ContainsKey(_figureID) ? FigureUnitConfig.dic[_figureID] : null;
        }
    }

    public override double CurHP
    {
        get
        {
            return _curHP;
        }
        set
        {
            _curHP = value;
            // The as-cast yields null when the battle frame is not active, so outside battle the
            // value is stored and no UI update happens.
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;

            if (battleFrame != null)
            {
                battleFrame.UpdateHP(this, true);
            }
        }
    }

    public override double CurEP
    {
        get
        {
            return _curEP;
        }
        set
        {
            _curEP = value;
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;

            if (battleFrame != null)
            {
                battleFrame.UpdateEP(this, true);
            }
        }
    }

    public override int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    /// <summary>
    /// Copies each field into new dictionaries, so later skill or attribute changes on the clone do
    /// not reach the original.
    /// </summary>
    public override UnitProp Clone()
    {
        CallUnitProp unit = new CallUnitProp();
        unit._uid = _uid;
        unit._figureID = _figureID;
        unit._level = _level;
        unit._skinIdx = _skinIdx;

        foreach (int key in _skillDic.Keys)
        {
            unit._skillDic.Add(key, _skillDic[key]);
        }

        foreach (PropDef key in _propDic.Keys)
        {
            unit._propDic.Add(key, _propDic[key]);
        }
        // HP and EP go through the setters, so cloning during battle also refreshes the active
        // battle frame with the clone.
        unit.CurHP = CurHP;
        unit.CurEP = CurEP;

        return unit;
    }

    public override int ID
    {
        get
        {
            // Summoned units have no hero config ID. They are told apart by UID.
            return 0;
        }
    }

    public override long UID
    {
        get
        {
            return _uid;
        }
    }

    public override string Desc
    {
        get
        {
            return string.Empty;
        }
    }

    public override int SkinIdx
    {
        get
        {
            return _skinIdx;
        }
        set
        {
            _skinIdx = value;
        }
    }

    public override int FigureID
    {
        get
        {
            return _figureID;
        }
    }

    public override string[] Icon
    {
        get
        {
            return FigureConf.icon;
        }
    }

    public override int MainSkill
    {
        get
        {
            return 0;
        }
    }

    public override int[] OtherSkill
    {
        get
        {
            // Reports every owned skill in the dictionary's key order. Summoned units have no main
            // skill, since MainSkill returns 0.
            int[] skillIDs = new int[_skillDic.Count];
            _skillDic.Keys.CopyTo(skillIDs, 0);
            return skillIDs;
        }
    }

    public Dictionary<int, int> SkillDic
    {
        get
        {
            // Returns the live dictionary, not a copy. Callers that modify it change this unit's
            // skill levels.
            return _skillDic;
        }
    }

    public override string Name
    {
        get {
            return string.Empty;
        }
    }

    public override int PropType
    {
        get {
            return 0;
        }
    }

    public override int RowType
    {
        get {
            return 0;
        }
    }

    public override int GetSkillLv(int skillID)
    {
        // A skill the unit does not have reads as level 0.
        return _skillDic.ContainsKey(skillID) ? _skillDic[skillID] : 0;
    }

    public override double GetProp(PropDef pt)
    {
        // An attribute outside the copied range reads as 0.
        return _propDic.ContainsKey(pt) ? _propDic[pt] : 0;
    }
}

/// <summary>
/// Full hero state parsed from the server. The grade, star-growth and equipment attribute tables
/// are caches. They must be rebuilt when grade, star, level or equipment change.
/// </summary>
class HeroProp : UnitProp
{
    private long _uid;
    private int _id = 0;
    private int _exp = 0;
    private int _level;
    private int _grade;
    private int _star;
    private int _skinIdx = 0;
    private int[] _skinsLevel;
    private int[] _skinHistoryMaxLvs;
    private long _lastBossTime;

    /// <summary>
    /// Parallel to s_gradeColorString. Each is indexed by the color band that the grade-to-color
    /// methods pick.
    /// </summary>
    private static string[] s_gradeColor = { "[ffffff]", "[b4d232]", "[50e6ff]", "[d95fe3]" };
    private static string[] s_gradeColorString = { "white", "green", "blue", "purple" };

    private Dictionary<int, int> _equipDic = new Dictionary<int, int>();
    private Dictionary<int, int> _skillDic = new Dictionary<int, int>();
    private Dictionary<PropDef, double> _gradePropDic = new Dictionary<PropDef, double>();
    private Dictionary<PropDef, double> _starPropDic = new Dictionary<PropDef, double>();
    private Dictionary<PropDef, double> _equipPropDic = new Dictionary<PropDef, double>();
    private List<RuneProp> _runes = new List<RuneProp>();
    private double _campHPRate;
    private double _campEPRate;
    private double _curHP;
    private double _curEP;

    public HeroProp()
    {
        
    }

    /// <summary>
    /// Creates a hero for a config ID with grade 1, the configured initial star, and level taken
    /// from exp 0. Every skin slot is marked -1, then all attribute tables are built. The skin
    /// array indexes HeroConfig.dic directly, so the ID must exist there.
    /// </summary>
    public HeroProp(int heroID)
    {
        _id = heroID;
        _grade = 1;
        _star = Conf != null ? Conf.initStar : 1;
        _level = CalcLevel(_exp);
        _skinsLevel = new int[HeroConfig.dic[_id].card.Length];
        for (int i = 0; i < _skinsLevel.Length; i++)
        {
            // -1 marks a skin slot as not owned. HeroSkinMaxLevel skips negative entries.
            _skinsLevel[i] = -1;
        }
        ResetProp();
    }

    public override long UID
    {
        get { return _uid; }
    }

    public override int ID
    {
        get
        {
            return _id;
        }

    }

    public HeroConfig Conf
    {
        get
        {
            // Null when the ID has no config. Most config-backed getters below then fall back to
            // 0, an empty value or null.
            return HeroConfig.dic.ContainsKey(ID) ? HeroConfig.dic[ID] : null;
        }
    }

    public override int SkinIdx
    {
        get
        {
            return _skinIdx;
        }
        set
        {
           _skinIdx = value;
        }
    }

    public override int[] SkinsLevel
    {
        get
        {
            return _skinsLevel;
        }
        set
        {
            _skinsLevel = value;
        }
    }

    public int[] SkinsHistoryMaxLv
    {
        get
        {
            return _skinHistoryMaxLvs;
        }
        set
        {
            _skinHistoryMaxLvs = value;
        }
    }

    public override int FigureID
    {
        get
        {
            return Conf != null ? Conf.figureID : 0;
        }
    }

    public override string Name
    {
        get
        {
            return Conf != null ? Conf.name : string.Empty;
        }
    }
    
    public override string[] Icon
    {
        get
        {
            return FigureConf != null ? FigureConf.icon : new string[0];
        }
    }

    public override string Desc
    {
        get
        {
            return Conf != null ? Conf.desc : string.Empty;
        }
    }

    public override int PropType
    {
        get
        {
            return Conf != null ? Conf.propType : 0;
        }
    }

    public override int RowType
    {
        get
        {
            return Conf != null ? Conf.rowType : 0;
        }
    }

    public override int MainSkill
    {
        get
        {
            return Conf != null ? Conf.mainSkillID : 0;
            

        }
    }

    public override int[] OtherSkill
    {
        get
        {
            return Conf != null ? Conf.otherSkillIDs : null;
        }
    }

    public override int Grade
    {
        get
        {
            return _grade;
        }
        set
        {
            // Grade selects both the grade bonus table and which equipment IDs count
            // (GradeConf.equipIDs), so both caches are rebuilt.
            _grade = value;
            ResetGradeProp();
            ResetEquipProp();
        }
    }

    public override int Star
    {
        get
        {
            return _star;
        }
        set
        {
            // Star selects a different HeroStarConfig, so the growth table is rebuilt.
            _star = value;
            ResetStarProp();
        }
    }

    public override int Level
    {
        get
        {
            return _level;
        }
        set
        {
            // Level also enters GetProp directly as a multiplier on star growth.
            _level = value;
            ResetStarProp();
        }
    }

    public int SkinAddedLevel
    {
        get
        {
            // SkinIdx 0 means no skin is worn. Index n refers to Conf.heroSkinId[n-1] and
            // SkinsLevel[n-1].
            if (SkinIdx < 1)
            {
                return _level;
            }

            HeroSkinConfig skinConf = HeroSkinConfig.dic[Conf.heroSkinId[SkinIdx - 1]];
            // Example: SkinIdx 2 with SkinsLevel[1] = 3 reads position 3 of the second skin's
            // strengthIDs, and that entry's levelHero is added to the level.
            HeroSkinStrength strength = HeroSkinStrength.dic[skinConf.strengthIDs[SkinsLevel[SkinIdx - 1]]];

            return _level + strength.levelHero;
        }
    }

    public override int Exp
    {
        get
        {
            return _exp;
        }
        set
        {
            _exp = value;
            // Exp writes _level directly and bypasses the Level setter, so the star table is not
            // rebuilt here.
            _level = CalcLevel(_exp);
        }
    }

    public HeroLevelConfig LvConf
    {
        get
        {
            return HeroLevelConfig.dic.ContainsKey(Level) ? HeroLevelConfig.dic[Level] : null;
        }
    }

    public int ExpCurLv
    {
        get
        {
            // Exp earned inside the current level. Example: 250 total exp with a level threshold
            // of 200 gives 50.
            return _exp - (LvConf != null ? LvConf.expRequire : 0);
        }
    }

    public int ExpNextLv
    {
        get
        {
            // Width of the current level band, or -1 at the last configured level. It indexes
            // dic[Level] directly, so the current level must have an entry.
            return HeroLevelConfig.dic.ContainsKey(Level + 1)
                ? HeroLevelConfig.dic[Level + 1].expRequire - HeroLevelConfig.dic[Level].expRequire
                : -1;
        }
    }

    public long LastBossTime
    {
        get {
            return _lastBossTime;
        }
        set {
            _lastBossTime = value;
        }
    }

    public List<RuneProp> Runes
    {
        get {
            return _runes;
        }
    }

    private FigureUnitConfig FigureConf
    {
        get
        {
            // Indexes FigureUnitConfig.dic directly, so a hero config naming a missing figure
            // throws instead of returning null.
            return Conf != null ? FigureUnitConfig.dic[Conf.figureID] : null;
        }
    }

    public HeroGradeConfig GradeConf
    {
        get
        {
            if (Conf == null)
            {
                return null;
            }

            // Grades are 1-based, so grade 1 reads gradeIDs[0]. A grade of 0, or one past the
            // array end, throws.
            int gradeID = Conf.gradeIDs[Grade - 1];

            return HeroGradeConfig.dic.ContainsKey(gradeID)
                ? HeroGradeConfig.dic[gradeID]
                : null;
        }
    }

    public HeroStarConfig StarConf
    {
        get
        {
            if (Conf == null)
            {
                return null;
            }

            // Stars are 1-based in the same way as grades, so star 1 reads starIDs[0].
            int starID = Conf.starIDs[Star - 1];

            return HeroStarConfig.dic.ContainsKey(starID)
                ? HeroStarConfig.dic[starID]
                : null;
        }
    }

    /// <summary>
    /// 皮肤的最大等级
    /// </summary>
    public override int HeroSkinMaxLevel
    {
        get
        {
            // Sums the hero-level bonus of every owned skin and skips -1 entries. Here the skin
            // level indexes HeroSkinStrength.arr directly, whereas SkinAddedLevel goes through the
            // skin's strengthIDs.
            int sum = 0;
            foreach (int lv in _skinsLevel)
            {
                if (lv < 0)
                {
                    continue;
                }
                sum += HeroSkinStrength.arr[lv].levelHero;
            }

            return sum;
        }
    }

    public Dictionary<int, int> EquipDic
    {
        get
        {
            return _equipDic;
        }
    }

    public Dictionary<int, int> SkillDic
    {
        get
        {
            return _skillDic;
        }
    }

    public int CampHP
    {
        get {
            // A fraction of the attribute-derived max HP, truncated toward zero. Example: max HP
            // 1200 at rate 0.5 gives 600.
            return (int)(GetProp(PropDef.HP_MAX)*_campHPRate);
        }
    }

    public int CampEP
    {
        get
        {
            // Scales the global max EP from the first BattleInitConfig entry, not a per-hero
            // value.
            return (int)(BattleInitConfig.arr[0].maxEP * _campEPRate);
        }
    }

    public double CampHPRate
    {
        get {
            return _campHPRate;
        }
    }

    public double CampEPRate
    {
        get {
            return _campEPRate;
        }
    }

    /// <summary>
    /// The rate is stored as given, with no range check.
    /// </summary>
    public void SetCampHPRate(double rate)
    {
        _campHPRate = rate;
    }

    public void SetCampEPRate(double rate)
    {
        _campEPRate = rate;
    }

    public override double CurHP
    {
        get {
            return _curHP;
        }
        set {
            _curHP = value;
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;

            if (battleFrame != null)
            {
                battleFrame.UpdateHP(this, true);
            }
        }
    }

    public override double CurEP
    {
        get
        {
            return _curEP;
        }
        set
        {
            _curEP = value;
            BattleFrame battleFrame = App.UI.GetActivedFrame(FrameID.BATTLE_FRAME) as BattleFrame;

            if (battleFrame != null)
            {
                battleFrame.UpdateEP(this, true);
            }
        }
    }

    public int ATK
    {
        get {
            int atk = 10;

            return atk;
        }
    }

    /// <summary>
    /// With no config nothing happens, and the previous tables stay in place.
    /// </summary>
    public void ResetProp()
    {
        if (Conf != null)
        {
            ResetGradeProp();
            ResetStarProp();
            ResetEquipProp();
            // Must come after the three rebuilds, because HP_MAX is computed from those tables.
            CurHP = GetProp(PropDef.HP_MAX);
        }
    }

    private void ResetGradeProp()
    {
        _gradePropDic.Clear();
        // propIDs and propValues are parallel arrays. Add throws if a grade config repeats an
        // attribute ID.
        for (int i = 0; i < GradeConf.propIDs.Length; i++)
        {
            _gradePropDic.Add((PropDef)GradeConf.propIDs[i],GradeConf.propValues[i]);
        }
    }

    private void ResetStarProp()
    {
        _starPropDic.Clear();
        for (int i = 0; i < StarConf.propIDs.Length; i++)
        {
            // Stores growth values under the IDs the star config uses. GetStarProp maps each base
            // attribute to its _GROW key when reading.
            _starPropDic.Add((PropDef)StarConf.propIDs[i],StarConf.propGrows[i]);
        }
    }

    private void ResetEquipProp()
    {
        _equipPropDic.Clear();

        // An unknown grade leaves the equipment table empty.
        if (GradeConf == null)
        {
            return;
        }

        // A piece counts only if it is listed for the current grade and the hero owns it, meaning
        // it is present in _equipDic.
        for (int i = 0; i < GradeConf.equipIDs.Length; i++)
        {
            int equipID = GradeConf.equipIDs[i];
            if (!_equipDic.ContainsKey(equipID))
            {
                continue;
            }

            EquipConfig equipConf = EquipConfig.dic[equipID];
            int equipExp = _equipDic[equipID];
            int lvEquip = GetEquipLv(equipID);

            for (int j = 0; j < equipConf.propIDs.Length; j++)
            {
                double equipProp = equipConf.propValues[j];
                if (lvEquip > 0)
                {
                    // Each enchant level adds one enchantValues step. Example: base 40, step 5 and
                    // level 3 give 40 + 15 = 55.
                    equipProp += lvEquip * equipConf.enchantValues[j];
                }

                // Several pieces can raise the same attribute, so values accumulate instead of
                // overwriting.
                if (_equipPropDic.ContainsKey((PropDef)equipConf.propIDs[j]))
                {
                    _equipPropDic[(PropDef)equipConf.propIDs[j]] += equipProp;
                }
                else
                {
                    _equipPropDic.Add((PropDef)equipConf.propIDs[j],equipProp);
                }
            }
        }
    }

    public void SetUID(long uid)
    {
        _uid = uid;
    }

    /// <summary>
    /// Replaces all hero state from the server wrap. Level is derived from exp, not read from the
    /// wrap.
    /// </summary>
    public void ParseWrap(HeroWrap wrap)
    {
        _uid = wrap.uid;
        _id = wrap.hero_id;
        _exp = wrap.hero_exp;
        _grade = wrap.grade;
        _star = wrap.star;
        _level = CalcLevel(_exp);
        _skinIdx = wrap.skinIdx;
        _skinsLevel = new int[wrap.skinLvs.Length];
        _skinHistoryMaxLvs = new int[wrap.skinMaxLvs.Length];
        for (int i = 0; i < _skinsLevel.Length; i++)
        {
            _skinsLevel[i] = wrap.skinLvs[i];
        }
        for (int i = 0; i < _skinHistoryMaxLvs.Length; i++)
        {
            _skinHistoryMaxLvs[i] = wrap.skinMaxLvs[i];
        }
        _equipDic.Clear();
        // equipIDs and equipExps are parallel arrays. A repeated equip ID throws.
        for (int i = 0; i < wrap.equipIDs.Length; i++)
        {
            _equipDic.Add(wrap.equipIDs[i],wrap.equipExps[i]);
        }

        _skillDic.Clear();
        for (int i = 0; i < wrap.skillIDs.Length; i++)
        {
            _skillDic.Add(wrap.skillIDs[i], wrap.skillLvs[i]);
        }
        
        _runes.Clear();
        // Each rune wrap is parsed into a new RuneProp.
        foreach(RuneWrap rw in wrap.runeWraps)
        {
            RuneProp prop = new RuneProp();
            prop.ParseWrap(rw);
            _runes.Add(prop);
        }

        _campEPRate = wrap.campEP;
        _campHPRate = wrap.campHP;

        _lastBossTime = wrap.lastBossTime;
        // Runs last, because the rebuilt tables read the grade, star, level, skins and equipment
        // set above.
        ResetProp();
    }

    public override double GetProp(PropDef pt)
    {
        // The default includes equipment bonuses.
        return GetProp(pt,true);
    }

    public double GetGradeProp(PropDef pt)
    {
        return _gradePropDic.ContainsKey(pt) ? _gradePropDic[pt] : 0;
    }

    public double GetStarProp(PropDef pt)
    {
        // A base attribute returns its per-level growth. Any other ID, including the _GROW IDs
        // themselves, is looked up directly.
        switch (pt)
        {
            case PropDef.HP_MAX:
                return _starPropDic.ContainsKey(PropDef.HP_MAX_GROW) ? _starPropDic[PropDef.HP_MAX_GROW] : 0;
            case PropDef.ATK_PHY:
                return _starPropDic.ContainsKey(PropDef.ATK_PHY_GROW) ? _starPropDic[PropDef.ATK_PHY_GROW] : 0;
            case PropDef.ATK_MAG:
                return _starPropDic.ContainsKey(PropDef.ATK_MAG_GROW) ? _starPropDic[PropDef.ATK_MAG_GROW] : 0;
            case PropDef.DEF_PHY:
                return _starPropDic.ContainsKey(PropDef.DEF_PHY_GROW) ? _starPropDic[PropDef.DEF_PHY_GROW] : 0;
            case PropDef.DEF_MAG:
                return _starPropDic.ContainsKey(PropDef.DEF_MAG_GROW) ? _starPropDic[PropDef.DEF_MAG_GROW] : 0;
            case PropDef.CRT_PHY:
                return _starPropDic.ContainsKey(PropDef.CRT_PHY_GROW) ? _starPropDic[PropDef.CRT_PHY_GROW] : 0;
            case PropDef.CRT_MAG:
                return _starPropDic.ContainsKey(PropDef.CRT_MAG_GROW) ? _starPropDic[PropDef.CRT_MAG_GROW] : 0;
            default:
                return _starPropDic.ContainsKey(pt) ? _starPropDic[pt] : 0;
        }
    }

    public int GetEquipCount()
    {
        return _equipDic.Count;
    }

    public double GetProp(PropDef pt, bool containsEquip)
    {
        switch (pt)
        {
            case PropDef.HP_MAX:
            case PropDef.ATK_PHY:
            case PropDef.ATK_MAG:
            case PropDef.DEF_PHY:
            case PropDef.DEF_MAG:
            case PropDef.CRT_PHY:
            case PropDef.CRT_MAG:
                // Effective level is Level plus the summed skin bonus minus 1, so growth starts
                // counting from level 2. Example: grade 100, growth 10, level 5, skin bonus 2,
                // equipment 30 and no runes give 100 + 10*6 + 30 = 190.
                return GetGradeProp(pt) + 
                    GetStarProp(pt) * (Level + HeroSkinMaxLevel - 1) + 
                    (containsEquip ? GetEquipProp(pt) : 0) + 
                    GetRuneProp(pt);

            // Secondary attributes have no growth term.
            case PropDef.HP_RES:
            case PropDef.EP_RES:
            case PropDef.DOG:
            case PropDef.NEG_PHY:
            case PropDef.NEG_MAG:
            case PropDef.VAM:
            case PropDef.HP_HEAL:
            case PropDef.EP_HEAL:
                return GetGradeProp(pt) + (containsEquip ? GetEquipProp(pt) : 0) + GetRuneProp(pt);

            // Growth values come from the star table plus any rune that targets the growth ID.
            // Grade and equipment add nothing.
            case PropDef.HP_MAX_GROW:
            case PropDef.ATK_PHY_GROW:
            case PropDef.ATK_MAG_GROW:
            case PropDef.DEF_PHY_GROW:
            case PropDef.DEF_MAG_GROW:
            case PropDef.CRT_PHY_GROW:
            case PropDef.CRT_MAG_GROW:
                return GetStarProp(pt) + GetRuneProp(pt);

            default:
                // Any attribute not listed above reads as 0.
                return 0;
        }
    }

    public double GetEquipProp(PropDef pt)
    {
        return _equipPropDic.ContainsKey(pt) ? _equipPropDic[pt] : 0;
    }

    public double GetRuneProp(PropDef pt)
    {
        // Adds every rune whose config targets this attribute. Runes with no config are ignored.
        double prop = 0;
        foreach (RuneProp rp in _runes)
        {
            if (rp.Conf == null)
            {
                continue;
            }

            if (rp.Conf.propID == (int)pt)
            {
                prop += rp.Prop;
            }
        }

        return prop;
    }

    public override int GetSkillLv(int skillID)
    {
        // Unknown skills are level 0. Skills flagged noUpgrade follow the hero's level, and others
        // use the stored level, or 0 if not learned.
        SkillConfig skillConf = SkillConfig.dic.ContainsKey(skillID) ? SkillConfig.dic[skillID] : null;
        if (skillConf == null)
        {
            return 0;
        }
        if (skillConf.noUpgrade)
        {
            return Level;
        }
        return SkillDic.ContainsKey(skillID) ? SkillDic[skillID] : 0;
    }

    /// <summary>
    /// 以当前装备经验，获得装备等级
    /// </summary>
    public int GetEquipLv(int equipID)
    {
        if (!_equipDic.ContainsKey(equipID))
        {
            // -1 means not owned. This differs from 0, which means owned but not enchanted.
            return -1;
        }

        EquipConfig equipConf = EquipConfig.dic[equipID];
        int totalExp = _equipDic[equipID];
        int lvEquip = 0;

        // Each per-level cost that the remaining exp covers adds a level and is subtracted.
        // Example: costs [100, 200, 300] with 350 exp cover 100 (250 left) and 200 (50 left) but
        // not 300, giving level 2.
        for (int j = 0; j < equipConf.enchantExps.Length; j++)
        {
            if (totalExp >= equipConf.enchantExps[j])
            {
                lvEquip++;
                totalExp -= equipConf.enchantExps[j];
            }
        }

        return lvEquip;
    }

    public bool HasEquipCanEnhance()
    {
        foreach (int equipID in _equipDic.Keys)
        {
            int totalExp = _equipDic[equipID];
            EquipConfig equipConf = EquipConfig.dic[equipID];
            int maxExpEquip = GetTotoalExp(equipConf.enchantExps);

            // True when any owned piece has less exp than the sum of all its enchant costs.
            if (maxExpEquip - totalExp > 0)
            {
                return true;
            }
        }

        return false;
    }

    private int GetTotoalExp(int[] expDatas)
    {
        int expSum = 0;
        foreach (int exp in expDatas)
        {
            expSum += exp;
        }
        return expSum;
    }

    public override UnitProp Clone()
    {
        HeroProp prop = new HeroProp();
        // Uses this hero's max HP, which is computed from the original's tables. The setter also
        // refreshes an active battle frame with the clone, and EP starts at 0.
        prop.CurHP = GetProp(PropDef.HP_MAX);
        prop._curEP = 0;

        prop._uid = _uid;
        prop._id = _id;
        prop._exp = _exp;
        prop._level = _level;
        prop._grade = _grade;
        prop._star = _star;
        prop._equipDic = SysUtil.CloneDictionary<int,int>(_equipDic);
        prop._skillDic = SysUtil.CloneDictionary<int, int>(_skillDic);
        prop._campHPRate = _campHPRate;
        prop._campEPRate = _campEPRate;
        prop._skinIdx = _skinIdx;
        prop._skinsLevel = new int[_skinsLevel.Length];
        for (int i = 0; i < _skinsLevel.Length; i++)
        {
            prop._skinsLevel[i] = _skinsLevel[i];
        }
        prop._gradePropDic = SysUtil.CloneDictionary<PropDef, double>(_gradePropDic);
        prop._starPropDic = SysUtil.CloneDictionary<PropDef, double>(_starPropDic);
        prop._equipPropDic = SysUtil.CloneDictionary<PropDef, double>(_equipPropDic);
        // The list is new, but it holds the same RuneProp objects as the original.
        prop._runes = new List<RuneProp>(_runes);
        prop._skinsLevel = _skinsLevel;

        return prop;
    }

    public static int CalcLevel(int totalExp)
    {
        int lv = 1;
        // Scans level configs in list order and keeps the id of the last entry whose threshold is
        // met, stopping at the first threshold above totalExp. Example: thresholds 0, 100 and 300
        // with 150 exp give the second entry's id. The result is 1 if no threshold is met.
        for (int i = 0; i < HeroLevelConfig.arr.Count; i++)
        {
            if (totalExp < HeroLevelConfig.arr[i].expRequire)
            {
                break;
            }
            lv = HeroLevelConfig.arr[i].id;
        }

        return lv;
    }

    /// <summary>
    /// 当前进度条进度
    /// </summary>
    public static float CalcExpRate(int totalExp)
    {
        int lv = CalcLevel(totalExp);
        // A level equal to the config count is treated as the cap, so max level shows a full bar.
        if (lv == HeroLevelConfig.arr.Count)
        {
            return 1;
        }

        HeroLevelConfig conf = HeroLevelConfig.dic[lv];
        HeroLevelConfig confNext = HeroLevelConfig.dic[lv + 1];

        // Example: threshold 100, next threshold 300 and 150 exp give (150-100)/(300-100) = 0.25.
        return (float)(totalExp - conf.expRequire) / (float)(confNext.expRequire - conf.expRequire);
    }

    /// <summary>
    /// 升级需要的经验
    /// </summary>
    public static int CalcExpToLvUP(int totalExp)
    {
        int lv = CalcLevel(totalExp);
        if (lv == HeroLevelConfig.arr.Count)
        {
            // -1 signals the cap. Otherwise the result is the gap to the next threshold, for
            // example 300 - 150 = 150.
            return -1;
        }

        HeroLevelConfig confNext = HeroLevelConfig.dic[lv + 1];
        return confNext.expRequire - totalExp;
    }

    public int GetSkillReqGrade(int skillID)
    {
        // Searches from the current grade upward for the first grade whose config lists the skill,
        // and returns that 1-based grade. Returns -1 if no grade at or above the current one lists
        // it.
        for (int i = Grade - 1; i < Conf.gradeIDs.Length; i++)
        {
            HeroGradeConfig cf = HeroGradeConfig.dic[Conf.gradeIDs[i]];
            for (int j = 0; j < cf.skillIDs.Length; j++)
            {
                if (cf.skillIDs[j] == skillID)
                {
                    return i + 1;
                }
            }
        }

        return -1;
    }
    /// <summary>
    /// 打印出英雄属性信息
    /// </summary>
    public void LogHeroProps()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(Name + ID + "\n");

        // Covers the enum values from HP_MAX up to, but not including, HP_RES.
        for (int i = (int)UnitProp.PropDef.HP_MAX; i < (int)UnitProp.PropDef.HP_RES; i++)
        {
            UnitProp.PropDef pt = (UnitProp.PropDef)i;
            double gradeProp = GetGradeProp(pt);
            double starProp = GetStarProp(pt) * (Level - 1);
            double equipProp = GetEquipProp(pt);
            sb.Append(pt.ToString() + ":" + GetProp(pt) + " gradeValue:" + gradeProp + " starValue:" + starProp + " equipValue:" + equipProp + "\n");
        }

        Debug.LogError(sb.ToString());
    }

    public static int SortHeroList(HeroProp prop1, HeroProp prop2)
    {
        // Sorts descending by level, then grade, then star, with ascending figure ID as the last
        // tie-break. It never returns 0, so equal figure IDs report the first argument as greater.
        if (prop1.Level == prop2.Level)
        {
            if (prop1.Grade == prop2.Grade)
            {
                if (prop1.Star == prop2.Star)
                {
                    if (prop1.FigureID < prop2.FigureID)
                        return -1;
                    else
                        return 1;
                }
                else
                {
                    if (prop1.Star > prop2.Star)
                        return -1;
                    else
                        return 1;
                }
            }
            else
            {
                if (prop1.Grade > prop2.Grade)
                    return -1;
                else
                    return 1;
            }
        }
        else
        {
            if (prop1.Level > prop2.Level)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Bands are grade 1, grades 2 to 3, grades 4 to 6 and grades 7 to 11. Any other grade gives an
    /// empty string.
    /// </summary>
    public static string GetHeroColorByGrade(int grade)
    {
        if (grade == 1)
        {
            return s_gradeColor[0];
        }
        else if (grade > 1 && grade <= 3)
        {
            return s_gradeColor[1];
        }
        else if (grade > 3 && grade <= 6)
        {
            return s_gradeColor[2];
        }
        else if (grade > 6 && grade <= 11)
        {
            return s_gradeColor[3];
        }
        return string.Empty;
    }

    public static string GetHeroColorStringByGrade(int grade)
    {
        // Uses the same bands as GetHeroColorByGrade, except the last band ends at 10.
        if (grade == 1)
        {
            return s_gradeColorString[0];
        }
        else if (grade > 1 && grade <= 3)
        {
            return s_gradeColorString[1];
        }
        else if (grade > 3 && grade <= 6)
        {
            return s_gradeColorString[2];
        }
        else if (grade > 6 && grade <= 10)
        {
            return s_gradeColorString[3];
        }
        return string.Empty;
    }

    public static int GetSubGrade(int grade)
    {
        // Position within a color band, starting at 0. Example: grade 5 falls in the band 4 to 6,
        // so 5 - 4 = 1. Grades outside every band return 0.
        if (grade == 1)
        {
            return 0;
        }
        else if (grade > 1 && grade <= 3)
        {
            return grade - 2;
        }
        else if (grade > 3 && grade <= 6)
        {
            return grade - 4;
        }
        else if (grade > 6 && grade <= 11)
        {
            return grade - 7;
        }

        return 0;
    }

    public void SetHeroId(int id)
    {
        // Changes only the ID. The cached attribute tables keep their values until ResetProp runs.
        _id = id;
    }
}
