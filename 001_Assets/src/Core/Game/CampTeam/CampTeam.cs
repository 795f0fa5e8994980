/*
 * Client-side copy of one camp team as sent by the server: identity, clear and bonus state, award
 * lists and the team's heroes. ParseWrap replaces every field from a CampTeamWrap, and Conf looks
 * up the static configuration with the same ID.
 */
using System.Collections.Generic;

class CampTeamProp
{
    private int _id;

    public int ID
    {
        get
        {
            return _id;
        }
    }

    private string name = string.Empty;
    public string Name
    {
        get { return name; }
    }

    private string icon = string.Empty;
    public string Icon
    {
        get { return icon; }
    }

    private List<HeroProp> heros = new List<HeroProp>();
    public List<HeroProp> Heros
    {
        get { return heros; }
    }

    private bool cleared;
    public bool Cleared
    {
        get { return cleared; }
    }

    private int teamLv = 0;
    public int TeamLv
    {
        get { return teamLv; }
    }

    private bool bonusGotten;
    public bool BonusGotten
    {
        get { return bonusGotten; }
        set { bonusGotten = value; }
    }

    private int[] awardIDs;
    public int[] AwardIDs
    {
        get { return awardIDs; }
    }

    private int[] awardCounts;
    public int[] AwardCounts
    {
        get { return awardCounts; }
    }

    private int[] itemIDs;
    public int[] ItemIDs
    {
        get { return itemIDs; }
    }

    private int[] itemCounts;
    public int[] ItemCounts
    {
        get { return itemCounts; }
    }

    private int[] awardHeroIDs;
    public int[] AwardHeroIDs
    {
        get { return awardHeroIDs; }
    }
 
    /// <summary>
    /// Returns null when CampConfig has no entry for this ID, so callers must check the result
    /// before using it.
    /// </summary>
    public CampConfig Conf
    {
        get 
        {
            return CampConfig.dic.ContainsKey(_id) ? CampConfig.dic[_id] : null;
        }
    }

    public void ParseWrap(CampTeamWrap wrap)
    {
        this._id = wrap.campID;
        this.icon = wrap.icon;
        this.name = wrap.name;
        this.cleared = wrap.cleared;
        this.teamLv = wrap.teamLv;
        this.bonusGotten = wrap.bonusGotten;
        // The arrays are cloned so later changes to the wrap's arrays do not reach this object. A
        // null array in the wrap makes Clone throw.
        this.awardIDs = (int[])wrap.awardIDs.Clone();
        this.awardCounts = (int[])wrap.awardCounts.Clone();
        this.itemIDs = (int[])wrap.itemIDs.Clone();
        this.itemCounts = (int[])wrap.itemCounts.Clone();
        this.awardHeroIDs = (int[])wrap.awardHeroIDs.Clone();

        // The hero list is cleared and refilled rather than replaced, so a list obtained earlier
        // from Heros sees the new heroes.
        heros.Clear();
        foreach (HeroWrap heroWrap in wrap.heros)
        {
            HeroProp heroProp = new HeroProp();
            heroProp.ParseWrap(heroWrap);
            heros.Add(heroProp);
        }
    }
}
