/// <summary>
/// Hint kinds from None 0; End is 13, the number of earlier members.
/// </summary>
public enum HintType
{
   None= 0, 
    CanEquip,
    FinishMission,
    FreeGacha,
    UnReadMail,
    DailySign,
    ArenaBeAttacked,
    Activity,
    CanUpgradeUp,
    CanStarUp,
    OperatingAct,
    Fund,
    FreeLotto,


    End,
}


