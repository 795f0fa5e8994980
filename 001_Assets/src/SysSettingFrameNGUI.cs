/*
 * Holds inspector-set references for a settings frame: main object, button listeners, a button
 * script and a grid; no logic.
 */
using UnityEngine;
internal class SysSettingFrameNGUI : MonoBehaviour
{
	public GameObject MainObj;
	public UIEventListener BtnSoundListener;
	public UIEventListener BtnGiftKeyListener;
	public UIEventListener BtnCloseListener;
	public SettingMsgBtnScript btnItemScript;
	public GameObject btnCoreObj;
	public UIGrid btnCoreGrid;
}
