/*
 * Holds the inspector-set go-button listener, labels and mask object for one vitality item; no
 * logic.
 */
using UnityEngine;
internal class VitalityItemNGUI : MonoBehaviour
{
    public UIEventListener BtnGoListener;
    public UILabel GoLabel;
    public UILabel AddCountLabel;
    public UILabel ProgressLabel;
    public UILabel DescLabel;
    public GameObject MaskObj;
}
