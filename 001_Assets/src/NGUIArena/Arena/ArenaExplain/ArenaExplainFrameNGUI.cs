/*
 * Holds the arena explanation frame's back listener, award grid and award template, content and
 * rank labels, a tops grid, and six-element arrays of award grids and award scripts.
 */
using UnityEngine;

internal class ArenaExplainFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;

    public UIGrid AwardGrid;

    public ArenaAwardScript AwardScript;

    public UILabel ContentLabel;

    public UIGrid TopsGrid;

    /// <summary>
    /// 特定的时候下的排名奖励
    /// </summary>
    public UILabel RankLabel;

    /// <summary>
    /// 特定时间的排名
    /// </summary>
    public UIGrid[] TopAwardsGrid = new UIGrid[6];

    public ArenaAwardScript[] TopAwardsScript = new ArenaAwardScript[6];
}
