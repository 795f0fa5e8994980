/*
 * Holds inspector-set NGUI references for an arena panel; with no methods, all display and click
 * handling lives in code that reads these public fields.
 */
using UnityEngine;

class ArenaFrameNGUI : MonoBehaviour
{
    public UILabel                  MyRankLabel;
    public UILabel                  ChallengeCountLabel;
    public UILabel                  ChallengeTimeLabel;
    public UILabel                  ResetCostLabel;
    public UILabel                  DFightingCountLabel;
    /// <summary>
    /// Sizes 5 here and 3 below are only defaults for a newly added component; Unity replaces them
    /// with the arrays serialized in the scene or prefab.
    /// </summary>
    public HeroIconScript[]         DefMembersScript = new HeroIconScript[5];
    public PlayerChallengeNGUI[]    PlayerChallengeScript = new PlayerChallengeNGUI[3];
    public UIEventListener          BtnSetListener;
    public UIEventListener          BtnManualListener;
    public UIEventListener          BtnRankingListener;
    public UIEventListener          BtnBattleRecordListener;
    public UIEventListener          BtnAwardListener;
    public UIEventListener          BtnChangeListener;
}
