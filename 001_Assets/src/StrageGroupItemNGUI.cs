/*
 * Holds inspector-set textures and an icon container for a stage group item; no logic.
 */
using UnityEngine;
internal class StrageGroupItemNGUI : MonoBehaviour
{
    public UITexture PicBg0Texture;
    public UITexture PicBg1Texture;
    public UITexture PicBg2Texture;
    public GameObject StageIconContainerObj;
}
