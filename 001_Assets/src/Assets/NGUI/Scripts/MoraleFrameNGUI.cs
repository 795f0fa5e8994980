/*
 * Holds two matching groups of fields, rooted at bossMoraleObj and pveMoraleObj, each with a
 * listener, a hint object and a label.
 */
using UnityEngine;

class MoraleFrameNGUI : MonoBehaviour {
	public GameObject			bossMoraleObj;
	public UIEventListener      BtnBossItemListener;
	public GameObject			bosshintObj;
	public UILabel 				desc0Label;

	public GameObject			pveMoraleObj;
	public UIEventListener      BtnPveItemListener;
	public UILabel				remainTimeLabLabel;
	public GameObject			pveHintObj;
	public UILabel 				desc1Label;
}
