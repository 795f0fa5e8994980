/*
 * Shows one shared message box, either with a single OK button or with Yes and No buttons. The
 * static ActiveFrame overloads write the text, type, callbacks and button label into the single
 * frame instance. They then either redraw it if it is already open, or ask the UI manager to open
 * it. Refresh lays out the label and buttons from those fields. Open and close are animated by
 * scaling the OK button's parent panel, and the real close waits for the shrink to finish.
 */
using UnityEngine;

internal class MsgFrame : BaseFrame
{
	public delegate void MsgEvent();
	
	public enum MsgType
	{
		MSG_OK,
		MSG_YESNO,
	}
	
	private string _desc;
	private string _yesText;
	private MsgType _msgType;
	private MsgEvent _onOK;
	private MsgEvent _onCancel;
	/// <summary>
	/// When false, OK and Yes run their callback but leave the box open. No always closes the box.
	/// </summary>
	private bool _deActiveOnOK = true;
	
	public MsgFrame() : base(FrameID.MSG_FRAME, "MsgFrame") { }
	
	private MsgFrameNGUI Script
	{
		get { return FrameObj ? FrameObj.GetComponent<MsgFrameNGUI>() : null; }
	}
	
	public override void Active()
	{
		if(Script)
		{
			ScaleObj(Script ? Script.BtnOkListener.transform.parent.gameObject : null, true, null);
		}
		
		base.Active();
	}
	
	public override void DeActive()
	{
		// The static pivot goes back to Left on every close, so a pivot passed to the
		// seven-argument overload lasts only until this box closes.
		_pivot = UIWidget.Pivot.Left;
		ScaleObj(Script ? Script.BtnOkListener.transform.parent.gameObject : null, false, delegate(GameObject go)
		{
			base.DeActive();
		});
	}

	/// <summary>
	/// Reports whether an iTween is still attached to the button panel, meaning an open or close
	/// scale is in progress.
	/// </summary>
	public bool InScaleAnim()
	{
		if(Script)
		{
			if(Script.BtnOkListener.transform.parent.gameObject.GetComponent<iTween>() != null)
				return true;
			return false;
		}
		return false;
	}
	
	public void ClearScaleAnim()
	{
		iTween.Stop(Script.BtnOkListener.transform.parent.gameObject);
	}
	
	public static MsgFrame ActiveOK(string desc, MsgEvent onOK = null)
	{
		return ActiveFrame(desc, MsgType.MSG_OK, onOK, null, null, true);
	}
	
	public static MsgFrame ActiveYesNo(string desc, MsgEvent onYes, MsgEvent onCancel = null)
	{
		return ActiveFrame(desc, MsgType.MSG_YESNO, onYes, onCancel, null, true);
	}
	
	/// <summary>
	/// Shared by all calls. Refresh and SetLabPos read it.
	/// </summary>
	private static UIWidget.Pivot _pivot = UIWidget.Pivot.Left;
	public static MsgFrame ActiveFrame(string desc, MsgType msgType, MsgEvent onOK, MsgEvent onCancel, string yesText, bool deActiveOnOK, UIWidget.Pivot pivot)
	{
		_pivot = pivot;
		return ActiveFrame(desc, msgType, onOK, onCancel, yesText, deActiveOnOK);
	}
	
	public static MsgFrame ActiveFrame(string desc, MsgType msgType, MsgEvent onOK = null, MsgEvent onCancel = null, string yesText = null, bool deActiveOnOK = true)
	{
		MsgFrame frame = App.UI.GetFrame(FrameID.MSG_FRAME) as MsgFrame;
		if(frame != null)
		{
			// Each call replaces every field, so a new message takes the place of the one on
			// screen along with its callbacks. Written "\n" sequences in the text become real line
			// breaks.
			frame._desc = desc.Replace("\\n", "\n");
			frame._msgType = msgType;
			frame._onOK = onOK;
			frame._onCancel = onCancel;
			frame._yesText = yesText;
			frame._deActiveOnOK = deActiveOnOK;
			// If an open or close scale is in progress, for example a callback that opens a new
			// box during the close animation, the tween is stopped first. The frame is then
			// activated again, so the pending close does not hide the new message.
			if(frame.InScaleAnim())
			{
				frame.ClearScaleAnim();
				if(frame.Actived)
				{
					frame.Active();
				}
				else
				{
					App.UI.Active(FrameID.MSG_FRAME);
				}		
			}
			else
			{
				if(frame.Actived)
				{
					frame.Refresh();
				}
				else
				{
					App.UI.Active(FrameID.MSG_FRAME);
				}	
			}
		}
		return frame;
	}
	
	public override void Init()
	{
		base.Init();
		
		if(Script != null)
		{
			// The box is closed before the callback runs, so a callback that opens another message
			// goes through the in-animation path of ActiveFrame.
			Script.BtnOkListener.onClick = delegate(GameObject go)
			{
				if(_deActiveOnOK)
				{
					App.UI.DeActive(ID);
				}
				
				if(_onOK != null)
				{
					_onOK();
				}
			};

			Script.BtnYesListener.onClick = delegate(GameObject go)
			{
				if(_deActiveOnOK)
				{
					App.UI.DeActive(ID);
				}
				
				if(_onOK != null)
				{
					_onOK();
				}
			};
			
			Script.BtnNoListener.onClick = delegate(GameObject go)
			{
				App.UI.DeActive(ID);

				if(_onCancel != null)
				{
					_onCancel();
				}
			};
		}
	}
	
	public override void Refresh()
	{
		base.Refresh();
		
		if(Script != null)
		{
			//-----------------------------------------lab_desc--------------------------------------
			Script.LabDescLabel.pivot = _pivot;
			Script.LabDescLabel.text = _desc;
			SetLabPos();

			//---------------------------------------btn_ok/btn_yes/btn_no---------------------------
			NGUITools.SetActive(Script.BtnOkListener.gameObject, _msgType == MsgType.MSG_OK);
			NGUITools.SetActive(Script.BtnYesListener.gameObject, _msgType == MsgType.MSG_YESNO);
			NGUITools.SetActive(Script.BtnNoListener.gameObject, _msgType == MsgType.MSG_YESNO);
			
			// The label on the visible confirm button uses yesText, falling back to text 2511 when
			// yesText is null or empty.
			UILabel lab = (_msgType == MsgType.MSG_OK ? Script.BtnOkListener : Script.BtnYesListener).GetComponentInChildren<UILabel>();
			lab.text = string.IsNullOrEmpty(_yesText) ? TextConfig.dic[2511].value : _yesText;
		}
	}
	
	private void SetLabPos()
	{
		// Only Left and Center move the label. Any other pivot keeps its last position.
		switch(_pivot)
		{
		case UIWidget.Pivot.Left:
			Script.LabDescLabel.transform.localPosition = new Vector3(-209, 5, -1);
			break;
		case UIWidget.Pivot.Center:
			Script.LabDescLabel.transform.localPosition = Vector3.zero;
			break;
		}
	}
}
