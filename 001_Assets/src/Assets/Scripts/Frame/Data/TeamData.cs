/// <summary>
/// Holds team, PVE, arena challenge rank and camp IDs for the team frame; IsBossTeam is true only
/// when TeamID is 10, and Clone copies all four values.
/// </summary>
class TeamData : UIData
{
    public TeamData(int teamID, int pveID, int arenaChallRank, int campID) : base(FrameID.TEAM_FRAME)
    {
        PveID = pveID;
        TeamID = teamID;
        ArenaChallengeRank = arenaChallRank;
        CampID = campID;
    }

    public int PveID { get; set; }
    public int ArenaChallengeRank { get; set; }
    public int TeamID { get; set; }
    public int CampID { get; set; }

    public bool IsBossTeam { get { return TeamID == 10; } }

    public override UIData Clone()
    {
        return new TeamData(TeamID, PveID, ArenaChallengeRank, CampID);
    }
}
