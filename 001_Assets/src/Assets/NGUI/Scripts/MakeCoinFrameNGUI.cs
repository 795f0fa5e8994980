/*
 * Holds a root object, a use-button listener, several labels, a sprite and a close listener, with
 * no methods. Which widgets are shown is decided by other code.
 */
using UnityEngine;

class MakeCoinFrameNGUI : MonoBehaviour
{
    public GameObject       MainObj;
    public UIEventListener  BtnUseListener;
    public GameObject       CostObj;
    public UILabel          LabCoinLabel;
    public UILabel          LabGoldLabel;
    public UILabel          LabGetLabel;
    public UISprite         CritSprite;
    public UILabel          LabDailyLabel;
    public UILabel          LabVIPLabel;

    public UIEventListener  BtnCloseListener;
}
