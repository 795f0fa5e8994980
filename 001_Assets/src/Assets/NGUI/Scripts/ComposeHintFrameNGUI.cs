using UnityEngine;

/// <summary>
/// Holds a compose prompt's widgets: a mask listener, two item icon scripts, four labels and a
/// compose listener; no logic.
/// </summary>
class ComposeHintFrameNGUI : MonoBehaviour
{
    public UIEventListener      MaskListener;
    public ItemIconScript       FlagItemScript;
    public ItemIconScript       TargetItemScript;
    public UILabel              NameLabel;
    public UILabel              DescLabel;
    public UILabel              CountLabel;
    public UILabel              CoinLabel;
    public UIEventListener      BtnComposeListener;
}
