using UnityEngine;

/// <summary>
/// Holds a fund window's main object, a grid with its item object, a hint label, and get and close
/// listeners; no logic.
/// </summary>
class FundFrameNGUI : MonoBehaviour
{
    public GameObject       MainObj;
    public UIGrid           FundGridGrid;
    public GameObject       FundItemObj;
    public UILabel          HintLabel;
    public UIEventListener  BtnGetListener;
    public UIEventListener  BtnCloseListener;
}
