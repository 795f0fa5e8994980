using UnityEngine;

/// <summary>
/// References for a player preview panel: mask and back listeners, open and unopened objects, an
/// icon texture, name, level and gold labels, a hero grid and a play listener; no logic.
/// </summary>
class CampHintFrameNGUI : MonoBehaviour
{
    public UIEventListener      MaskListener;
    public UIEventListener      BtnBackListener;
    public GameObject           OpenObj;
    public GameObject           UnOpenObj;
    public UITexture            PlayerIconTexture;
    public UILabel              LabNameLabel;
    public UILabel              PlayerLevelLabel;
    public UILabel              GoldLabel;
    public UIGrid               HerosGrid;
    public UIEventListener      BtnPlayListener;
}
