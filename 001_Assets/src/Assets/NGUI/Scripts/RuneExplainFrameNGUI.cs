/*
 * Holds one content label and a back-button listener, with no methods.
 */
using UnityEngine;

class RuneExplainFrameNGUI : MonoBehaviour
{
    public UILabel                  ContentLabel;
    public UIEventListener          BtnBackListener;
}
