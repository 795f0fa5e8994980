/*
 * Holds three button listeners and one label; no method here decides which buttons show.
 */
using UnityEngine;

class MsgFrameNGUI : MonoBehaviour {
	public UIEventListener BtnYesListener;
	public UIEventListener BtnNoListener;
    public UIEventListener BtnOkListener;
	public UILabel LabDescLabel;
}
