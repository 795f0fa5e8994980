using UnityEngine;

/// <summary>
/// Holds a tab checkbox array sized twelve by default, a PageListScript and a back listener; no
/// logic.
/// </summary>
class EquipExibitionFrameNGUI : MonoBehaviour
{
    public UICheckbox[]         RowTabCheckbox = new UICheckbox[12];
    public PageListScript       equipListScript;
    public UIEventListener      BtnBackListener;
}
