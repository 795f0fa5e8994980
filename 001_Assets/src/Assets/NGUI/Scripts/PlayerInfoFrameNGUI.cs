/*
 * Holds a root object, button listeners, a texture and labels for one frame, with no methods.
 */
using UnityEngine;

class PlayerInfoFrameNGUI : MonoBehaviour 
{
    public GameObject           MainObj;
    public UIEventListener      BtnExitListener;
    public UIEventListener      BtnSettingListener;
    public UIEventListener      BtnChangeIconListener;
    public UIEventListener      BtnSoundListener;
    public UIEventListener      BtnGiftKeyListener;
    /// <summary>
    /// A UITexture draws a whole Texture rather than a sprite from an NGUI atlas.
    /// </summary>
    public UITexture            HeadIconTexture;
    public UILabel              LabAccountLabel;
    public UILabel              LabNameLabel;
    public UILabel              LabLvMaxLabel;
    public UILabel              LabExpLabel;
    public UILabel              LabLevelLabel;
    public UIEventListener      BtnChangeNameListener;

    public UIEventListener      BtnCloseListener;
}
