/*
 * Holds a back listener, two listener and checkbox pairs, and three GameObjects, with no logic.
 */
using UnityEngine;

class StageGroupFrameNGUI : MonoBehaviour {
	public UIEventListener      BtnBackListener;
	public UIEventListener      CBComListener;
	public UICheckbox			CBComCheckbox;
	public UIEventListener      CBEliteListener;
	public UICheckbox			CBEliteCheckbox;

	public GameObject			ReplaceRootObj;

	public GameObject			PanEliteObj;

	public GameObject			StageIconContainerObj;
}
