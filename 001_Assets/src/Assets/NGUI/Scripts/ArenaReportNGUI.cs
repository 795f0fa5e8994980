/*
 * Same shape as the ranking view: a back-button listener, a UIGrid container and a GameObject
 * named RankItemObj, with no logic.
 */
using UnityEngine;

class ArenaReportNGUI : MonoBehaviour
{
    public UIEventListener      BtnBackListener;
    public UIGrid               ReportItemContainerGrid;
    public GameObject           RankItemObj;
}
