/*
 * Groups the mask background, offset root, close button listener and text label of an announcement
 * frame.
 */
using UnityEngine;

internal class AnnounceFrameNGUI : MonoBehaviour
{
    public UIEventListener MaskBGListener;

    public UISprite MaskBGSprite;
    public GameObject OffsetObj;
    public UIEventListener BtnCloseListener;

    public UILabel LabAnnounceLabel;
}
