/*
 * A system-settings window that wires a close button, a gift-key button, a sound toggle and
 * notification toggle rows when it initialises. Toggling sound flips the account flag, saves it
 * and calls Refresh, which redraws the sound button's sprites and label from that flag. Each
 * notification row is cloned from a hidden template and registered in a dictionary, so the one
 * shared click handler can find the row that was pressed. The wiring needs the frame object to
 * exist when Init runs.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityFramework.Runtime;
using System.Collections.Generic;

class SysSettingFrame : BaseFrame {
	/// <summary>
	/// Keyed by each row's EventListener GameObject, which is the object NGUI passes to
	/// BtnSettingMsg on click; entries are added during Init and never removed here.
	/// </summary>
	Dictionary<GameObject, SettingMsgBtnScript> m_SettingBtnMsgDic = new Dictionary<GameObject, SettingMsgBtnScript>();
	public SysSettingFrame()
		: base(FrameID.SYS_SETTING_FRAME, "SysSettingFrame") {
	}

	SysSettingFrameNGUI Script {
		// Null while the frame object is missing; each access performs a fresh GetComponent
		// lookup.
		get { return FrameObj ? FrameObj.GetComponent<SysSettingFrameNGUI>() : null; }
	}

	public override void Init() {
		base.Init();
		if(Script) {
			InitSettingMsgBtns();
			Script.BtnCloseListener.onClick = delegate {
				App.UI.DeActive(ID);
			};
			Script.BtnGiftKeyListener.onClick = delegate {
                PlayerNameFrame.ActiveFrame(true,false);
			};
            Script.BtnSoundListener.onClick = delegate
            { 
                App.Prop.Account.SoundOpen = !App.Prop.Account.SoundOpen;
                App.Prop.Account.SaveSetting();
                // Refresh repaints the sound button so its sprites and text match the flag that
                // was just saved.
                Refresh();
            };
            // The gift-key button is shown on the Windows web player, or on any platform when
            // SysConf.IS_VERIFY_VERSION is false.
            Script.BtnGiftKeyListener.gameObject.SetActive(Application.platform == RuntimePlatform.WindowsWebPlayer || !(SysConf.IS_VERIFY_VERSION));
		}
	}

	public override void Refresh() {
		base.Refresh();
		if(Script) {
            UISprite BtnBg = Script.BtnSoundListener.GetComponentInChildren<UISprite>();
            UIImageButton BtnSp = Script.BtnSoundListener.GetComponent<UIImageButton>();
            UILabel BtnLabel = Script.BtnSoundListener.GetComponentInChildren<UILabel>();
            // A single chained assignment gives the background and the normal, disabled and hover
            // states the same sprite; only the pressed state gets the separate "_down" variant on
            // the next line.
            BtnBg.spriteName = BtnSp.normalSprite = BtnSp.disabledSprite = BtnSp.hoverSprite = App.Prop.Account.SoundOpen?"anniu_4" : "anniu_5";
            BtnSp.pressedSprite = App.Prop.Account.SoundOpen ? "anniu_4_down" : "anniu_5_down";
            BtnLabel.text = App.Prop.Account.SoundOpen ? TextConfig.dic[2701].value : TextConfig.dic[2700].value; 
		}
	}

	public override void Active() {
		base.Active();
	}

	public override void DeActive() {
		base.DeActive();
	}

	void InitSettingMsgBtns()
	{
		// The template stays hidden so that only the clones appear in the grid.
		Script.btnItemScript.gameObject.SetActive(false);
		// The loop bound is 1, so exactly one toggle row is built.
		for(int i = 0; i < 1; ++i)
		{
			GameObject btnitemobj = UnityEngine.Object.Instantiate (Script.btnItemScript.gameObject) as GameObject;
			btnitemobj.transform.parent = Script.btnCoreObj.transform;
			btnitemobj.transform.localScale = Vector3.one;
			btnitemobj.transform.localRotation = Quaternion.identity;
			// Zero-padded four-digit names (0 becomes "0000") keep the sorted grid in index order.
			btnitemobj.name = i.ToString ("D4");
			btnitemobj.SetActive(true);
			
			SettingMsgBtnScript itemScript = btnitemobj.GetComponent<SettingMsgBtnScript>();
			// Each row starts from the notification centre's current state.
			itemScript.IsChecked = App.NotiCenter.IsON;
			SetSettingMsgBtnState(itemScript);
			m_SettingBtnMsgDic.Add(itemScript.EventListener.gameObject, itemScript);
			itemScript.EventListener.onClick = BtnSettingMsg;
		}
		Script.btnCoreGrid.sorted = true;
		Script.btnCoreGrid.repositionNow = true;
	}
	
	/// <summary>
	/// A checked row shows coloured ON text with background "di_1" and its knob (the EventListener)
	/// at x = 25. An unchecked row shows grey OFF text with "di_2" and the knob at x = -100.
	/// </summary>
	void SetSettingMsgBtnState(SettingMsgBtnScript itemScript)
	{
		if(itemScript.IsChecked)
		{
			itemScript.LabBtn.text = "[19f5ff]ON";
			itemScript.BG.spriteName = "di_1";
			itemScript.LabBtn.transform.localPosition = new Vector3(-44f, 0.0f, -1);
			itemScript.EventListener.transform.localPosition = new Vector3(25f,0f,0f);
		}
		else
		{
			itemScript.LabBtn.text = "[d3d3d3]OFF";
			itemScript.BG.spriteName = "di_2";
			itemScript.LabBtn.transform.localPosition = new Vector3(-30f, 0.0f, -1);
			itemScript.EventListener.transform.localPosition = new Vector3(-100f,0f,0f);
		}
	}
	
	/// <summary>
	/// The obj passed in must be a key registered in InitSettingMsgBtns, or the dictionary lookup
	/// throws. The handler flips the row, pushes the value to NotiCenter, repaints the row and then
	/// saves.
	/// </summary>
	void BtnSettingMsg (GameObject obj)
	{
		SettingMsgBtnScript itemScript = m_SettingBtnMsgDic[obj];
		itemScript.IsChecked = !itemScript.IsChecked;
		App.NotiCenter.IsON = itemScript.IsChecked;
		SetSettingMsgBtnState(itemScript);
		App.Prop.Account.SaveSetting();
	}
}
