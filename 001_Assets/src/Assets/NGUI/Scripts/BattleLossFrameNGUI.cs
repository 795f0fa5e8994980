using UnityEngine;

/// <summary>
/// Holds two hint sprites and two button listeners for a battle-loss screen; no logic.
/// </summary>
class BattleLossFrameNGUI : MonoBehaviour
{
    public UISprite[]           LossHintSprite = new UISprite[2];
    public UIEventListener      BtnDataListener;
    public UIEventListener      BtnExitListener;
}
