/*
 * Holds a mask listener, two labels, a root object and a grid, with no methods.
 */
using UnityEngine;

class SelectHeroFrameNGUI : MonoBehaviour {
	public UIEventListener      MaskObjListener;
	public UILabel				TitleLabLabel;
	public UILabel				HintLabLabel;
	public GameObject			MainObj;
	public UIGrid				HeroGridGrid;
}
