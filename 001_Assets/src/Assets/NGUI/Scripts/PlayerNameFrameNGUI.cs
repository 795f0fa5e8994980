/*
 * Holds three button listeners, a UIInput for typed text, two GameObjects and a title label, with
 * no methods.
 */
using UnityEngine;

class PlayerNameFrameNGUI : MonoBehaviour 
{
    public UIEventListener          BtnRandListener;
    public UIEventListener          BtnNameCancelListener;
    public UIEventListener          BtnNameOKListener;
    public UIInput                  NameInInput;
    public GameObject               MaskObjObj;
    public GameObject               NameObj;
    public UILabel                  TitleLabel;
}
