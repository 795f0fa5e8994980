using UnityEngine;

/// <summary>
/// Holds a content label and a back listener for a text panel; no logic.
/// </summary>
class BossExplainFrameNGUI : MonoBehaviour
{
    public UILabel              ContentLabel;
    public UIEventListener      BtnBackListener;
}
