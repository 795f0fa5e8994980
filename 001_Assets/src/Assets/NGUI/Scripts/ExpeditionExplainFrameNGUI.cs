using UnityEngine;

/// <summary>
/// Holds a content label and a back listener; no logic.
/// </summary>
class ExpeditionExplainFrameNGUI : MonoBehaviour
{
    public UILabel                  ContentLabel;
    public UIEventListener          BtnBackListener;
}
