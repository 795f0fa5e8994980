/*
 * Holds a label and an NGUI UISlider, whose value runs from 0 to 1.
 */
using UnityEngine;

class LoadingFrameNGUI : MonoBehaviour {
	public UILabel 		LoadingLabel;
	public UISlider 	ProgressBarSlider;
}
