/*
 * Holds inspector-set references for a tutorial frame's hint section and its story section, with
 * left and right hero-name labels; no logic.
 */
using UnityEngine;
internal class TutorialFrameNGUI : MonoBehaviour
{
	public GameObject hintObj;
	public UISprite hintPanelSprite;
	public UILabel hintInfoLabel;
	public UISprite hintBGSprite;
	
	public GameObject storyObj;
	public GameObject leftDummyObj;
	public GameObject rightDummyObj;
	public UILabel leftHeroNameLabel;
	public UILabel rightHeroNameLabel;
	public UILabel storyInfoLabel;
	public UIEventListener storyBGListener;
	public UISprite storyBGSprite;
	public UISprite skipSprite;
}
