using UnityEngine;

/// <summary>
/// Holds a chat panel's NGUI parts: an offset object and a TweenPosition, a talk listener, two tab
/// checkboxes, a draggable panel with its drag contents and grid, item and edit objects, an input
/// box, FreeLabel and a send listener; no methods.
/// </summary>
class ChatRoomFrameNGUI : MonoBehaviour
{
    public GameObject           OffsetObj;
    public TweenPosition        Tween;
    public UIEventListener      BtnTalkListener;
    public GameObject           HintObj;
    public UICheckbox[]         RowTabCheckbox = new UICheckbox[2];
    public UIDraggablePanel     DragPanel;
    public UIDragPanelContents  DragPanelContent;
    public UIGrid               GridGrid;
    public GameObject           ItemObj;
    public GameObject           EditObj;
    public UIInput              Input;
    public UILabel              FreeLabel;
    public UIEventListener      BtnSendListener;
}
