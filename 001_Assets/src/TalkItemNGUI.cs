/*
 * Holds inspector-set labels, a texture and the Player and System objects of a talk item; no
 * logic.
 */
using UnityEngine;
internal class TalkItemNGUI : MonoBehaviour
{
    public UILabel LvLabel;
    public UITexture PlayIconTexture;
    public UILabel NameLabel;
    public UILabel ContentLabel;
    public UILabel TimeLabel;
    public GameObject Player;
    public GameObject System;
    public UILabel SystemContent;
}
