/*
 * Holds references to NGUI widgets and has no methods, so each field is set in the Inspector or by
 * other code. Both arrays start as three null slots.
 */
using UnityEngine;

class HeroHintFrameNGUI : MonoBehaviour
{
    public UIEventListener      BtnBackListener;
    
    public UILabel              CountLabel;
    public UILabel              NameLabel;
    public UILabel              NoneLabel;

    public UIGrid               PVEsGrid;
    public UIEventListener[]    PVEHintListener = new UIEventListener[3];

	public UIEventListener      ItemListener;
	public ItemIconScript       ItemScript;

    public PVEHintScript[]      PVEHintScript = new PVEHintScript[3];
}
