/*
 * Holds inspector-set references for a task frame: title, grid, draggable panel, back-button
 * listener and item objects; no logic.
 */
using SimpleJSON;
using UnityEngine;
internal class TaskFrameNGUI : MonoBehaviour
{
    public GameObject MainObj;
    public UILabel LabTitleLabel;
    public GameObject CoinObj;
    public GameObject ItemObj;
    public UIGrid GridGrid;
    public UIEventListener TaskComListener;
    public GameObject ExpObj;
    public UIEventListener BackBtnListener;
    public UIDraggablePanel DragabelPanel;
    public ItemIconScript ItemIconObj;
}
