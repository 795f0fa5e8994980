/*
 * Holds two grids and two BattleDataScript references, one of each per side, plus an offset object
 * and a close listener; no logic.
 */
using UnityEngine;

class BattleDataFrameNGUI : MonoBehaviour
{
    public GameObject           offsetObj;
    public UIGrid               leftGridGrid;
    public UIGrid               rightGridGrid;
    public BattleDataScript     BattleDataLeftItemScript;
    public BattleDataScript     BattleDataRightItemScript;
    public UIEventListener      BtnCloseListener;
}
