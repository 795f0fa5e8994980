/*
 * Chat panel that slides in and out sideways and has channel tabs, a message list and a send box.
 * Init loads the word filter and takes the panel's closed and open positions from its tween.
 * Dragging the talk button moves the panel between those positions, and releasing it snaps the
 * panel open or shut. Messages are cached per channel in App.Prop.MsgWraps. ChangeChannel requests
 * history for a channel with no cache and rebuilds the list, and AddMessageWraps appends live
 * messages for the current channel and scrolls. Channel 1 is drawn as system messages with no
 * input box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

class ChatRoomFrame : BaseFrame
{
    private ChatRoomFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<ChatRoomFrameNGUI>() : null; } }

    public ChatRoomFrame() : base(FrameID.CHATROOM_FRAME, "ChatRoomFrame") { }

    /// <summary>
    /// Panel end positions, copied from the tween's from and to values.
    /// </summary>
    Vector3 closePos;
    Vector3 openPos;

    /// <summary>
    /// opened is the current slide state; channelId is the selected tab's index.
    /// </summary>
    bool opened = false;
    int channelId = 0;

    public override void Init()
    {
        DFA.Load();
        if (Script != null)
        {
			closePos = Script.Tween.from;
            openPos = Script.Tween.to;
			// Stores the x delta of the last drag event and is shared by the drag and press
			// handlers; 0 means the press was a tap.
			float tempdelta=0;
			Script.BtnTalkListener.onDrag = delegate (GameObject go, Vector2 delta)
			{
				Script.OffsetObj.transform.localPosition += new Vector3(delta.x, 0, 0);
				// Clamps x between the two end positions; a clamp replaces the whole position with
				// that end position.
				if (Script.OffsetObj.transform.localPosition.x < closePos.x)
                {
					Script.OffsetObj.transform.localPosition = closePos;
				}
				else if (Script.OffsetObj.transform.localPosition.x > openPos.x)
                {
					Script.OffsetObj.transform.localPosition = openPos;
				}
				tempdelta = delta.x;
			};
			Script.BtnTalkListener.onPress = delegate (GameObject go, bool state)
			{
				if (state == false)
                {
					// On release, a tap toggles the panel, and after a drag the last movement
					// decides: positive x opens, and a delta of -3 closes.
					if (tempdelta == 0)
					{
						Open(!opened);
					}
					else
					{
						Open(tempdelta > 0 );
					}
					tempdelta = 0;
				}
			};
            Script.BtnSendListener.onClick = delegate (GameObject go)
            {
                if (!string.IsNullOrEmpty(Script.Input.text))
                {
                    SendMessage(channelId, Script.Input.text);
                }
                else
                {
                    MsgFrame.ActiveOK(TextConfig.dic[10008].value, null);
                }
            };
            for (int i = 0; i < Script.RowTabCheckbox.Length; ++i)
			{
				UICheckbox box = Script.RowTabCheckbox[i];
				// Copies the index so each closure keeps its own value; a for loop variable is
				// shared by all its closures.
				int index = i;
				box.onStateChange = delegate(bool state)
				{
					if (state)
					{
						channelId = index;
						ChangeChannel();
						AudioMgr.PlaySE("common_change_filter");
					}
				};
			}
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        // Free messages left are chatLimit minus ChatCount, floored at 0; a limit of 5 with 7 used
        // shows "(0)".
        Script.FreeLabel.text = "(" + Mathf.Max(0,PlayerInitConfig.dic[0].chatLimit - App.Prop.Player.ChatCount) + ")";
    }
    public override void Active()
    {
        base.Active();
    }
    public override void DeActive()
    {
        base.DeActive();
    }
    void Open(bool open)
    {
        // Does nothing when already in the requested state, so no second tween is started.
        if ( open == opened ) 
            return;
		UIImageButton btnimg = Script.BtnTalkListener.GetComponent<UIImageButton>();
		btnimg.normalSprite = open ? "main_liaotian2_button" : "main_liaotian_button";
		btnimg.hoverSprite = open ? "main_liaotian2_button" : "main_liaotian_button";
		btnimg.pressedSprite = open ? "main_liaotian2_shade" : "main_liaotian_shade";
		btnimg.disabledSprite = open ? "main_liaotian2_shade" : "main_liaotian_shade";
		// Turning the button off and on again makes NGUI apply the new sprite set at once.
		btnimg.isEnabled = false;
		btnimg.isEnabled = true;
		// Each call adds a new 0.1 s tween from the current spot, and the tween destroys itself
		// when done so tweens do not pile up.
		TweenPosition tweenpos = Script.OffsetObj.AddComponent<TweenPosition>();
        tweenpos.animationCurve = Script.Tween.animationCurve;
		tweenpos.duration = 0.1f;
        tweenpos.from = Script.OffsetObj.transform.localPosition;
		tweenpos.to = open ? openPos : closePos;
        tweenpos.onFinished = delegate(UITweener tp)
		{
			UnityEngine.Object.Destroy( tp);
		};

        opened = open;

        // Opening clears the new-message hint and reloads the current channel.
        if (opened)
        {
            NGUITools.SetActive(Script.HintObj, false);

			ChangeChannel();
        }
    }
    public void ChangeChannel()
    {
        // The input area is hidden for channel 1.
        NGUITools.SetActive(Script.EditObj, channelId != 1);

        // 更新聊天数据
        if ( !App.Prop.MsgWraps.ContainsKey( channelId) )
        {
            // For an uncached channel the history is requested, and RefreshItems then hides the
            // content while the cache is still empty.
            App.RPC.Remote.GetChatMessages(channelId);
        }

        RefreshItems();
    }
    public void AddMessageWraps(MessageWrap[] messageWraps)
    {
        // While the panel is closed, incoming messages light up the hint marker.
        if (!opened)
        {
            NGUITools.SetActive(Script.HintObj, true);
        }
        foreach (MessageWrap wrap in messageWraps)
        {
            // Messages for other channels are not drawn here.
            if (wrap.channelId == channelId)
            {
                AddItems(wrap);
            }
        }
        Script.GridGrid.Reposition();
		// Scrolls by the count of all incoming messages, including those for other channels.
		DragPanelMoveLine( messageWraps.Length );
    }

    void RefreshItems()
    {
        // 清理显示
        List<GameObject> objs = new List<GameObject>();
        // Children are gathered first because destroying them changes the transform being
        // iterated. Unparenting removes them at once, since Destroy only happens at the end of the
        // frame.
        foreach (Transform trans in Script.GridGrid.transform)
        {
            objs.Add(trans.gameObject);
        }
        foreach (GameObject obj in objs)
        {
            obj.transform.parent = null;
            GameObject.Destroy(obj);
        }
        objs.Clear();
    
        // With no cache for the channel, the list content is hidden and nothing is drawn.
        if (!App.Prop.MsgWraps.ContainsKey(channelId))
        {
            Script.DragPanelContent.gameObject.SetActive(false);
            return;
        }

        Script.DragPanelContent.gameObject.SetActive(true);

        // 初始化显示
        for (int i = 0; i < App.Prop.MsgWraps[channelId].Count; ++i)
        {
            AddItems(App.Prop.MsgWraps[channelId][i]);
        }
        Script.GridGrid.Reposition();

		DragPanelMoveToFloor();
			
    }
  
    void AddItems(MessageWrap wrap)
    {
        // Makes sure the channel has a MsgWraps entry, an empty list if it had none; the wrap
        // itself is not added to it.
        if ( !App.Prop.MsgWraps.ContainsKey( wrap.channelId ) )
        {
            App.Prop.MsgWraps.Add(wrap.channelId, new List<MessageWrap>());
        }
		// 添加到显示
        GameObject newItem = UFRuntime.Instantiate(Script.ItemObj) as GameObject;
        int childCount = Script.GridGrid.transform.childCount;
        // Names are ten-digit counters one above the last child's name, so "0000000041" is
        // followed by "0000000042" and the first is "0000000000". This keeps the name-sorted grid
        // in arrival order and requires every child name to be numeric.
        newItem.name = (childCount > 0 ? int.Parse(Script.GridGrid.transform.GetChild(childCount - 1).name) + 1 : 0).ToString().PadLeft(10, '0');
        NGUITools.SetActive(newItem, true);
        TalkItemNGUI item = newItem.GetComponent<TalkItemNGUI>();
        newItem.transform.parent = Script.GridGrid.transform;
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localScale = Vector3.one;
        FillItem(item, wrap);
        // With more than 30 rows, the first (oldest) child is destroyed.
        if (Script.GridGrid.transform.childCount > 30)
        {
            NGUITools.Destroy(Script.GridGrid.transform.GetChild(0).gameObject);
        }
    }

    private void FillItem(TalkItemNGUI item, MessageWrap wrap)
    {
        // The layout follows the current channelId, not wrap.channelId.
        NGUITools.SetActive(item.Player, channelId != 1);
        NGUITools.SetActive(item.System, channelId == 1);
        if (channelId != 1)
        {
            item.ContentLabel.text = wrap.content;
            item.LvLabel.text = wrap.lv.ToString();
            item.NameLabel.text = wrap.name;
			
			// 图像
			UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, wrap.icon + ".bundle"), 
				delegate(Texture tex)
				{
					Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"),  " iconMask");
					mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
					item.PlayIconTexture.material = mat;
				});	
        }
        else
        {
            item.SystemContent.text = wrap.content;
        }
        // The UTC time is converted and shown with the culture's long time pattern "T".
        item.TimeLabel.text = DateTimeUtils.GetDateTimeByUTC(wrap.time).ToString("T");

    }

    void SendMessage(int channelId, string str)
    {
        // Messages over 40 characters are rejected with a prompt.
        if (str.Length > 40)
        {
            MsgFrame.ActiveOK(TextConfig.dic[10009].value, null);
            return;
        }
        bool notAdult;
        // FilterWords returns the filtered text and a flag. If flagged, a prompt appears and the
        // input is kept; otherwise the filtered text is sent and the input cleared.
        string validStr = DFA.FilterWords(str, out notAdult);
        if (notAdult)
        {
            MsgFrame.ActiveOK(TextConfig.dic[10010].value, null);
        }
        else
        {
            App.RPC.Remote.SendChatMessage(channelId, validStr);
            Script.Input.text = string.Empty;
        }
    }

	void DragPanelMoveToFloor()
	{
        if (!App.Prop.MsgWraps.ContainsKey(channelId))
        {
            return;
        }
		Vector3 pos = Script.DragPanel.transform.localPosition;
		// Four rows fit without scrolling, and each extra row adds 100; 10 children give 6 × 100 +
		// 3.588294 = 603.588294. The clip centre moves by the same height while its size stays
		// fixed.
		int cnt = Mathf.Max(Script.GridGrid.transform.childCount - 4, 0);
		float height = cnt * 100 + 3.588294f;
		Script.DragPanel.transform.localPosition = new Vector3(pos.x, height, pos.z);
        Script.DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(409.44f, -height + 20.9f, 912.47f, 406.58f);
	}
	void DragPanelMoveLine(int lines)
	{
        // With fewer than 5 rows, the list does not scroll.
        if (Script.GridGrid.transform.childCount < 5)
        {
            return;
        }
        if (!App.Prop.MsgWraps.ContainsKey(channelId))
        {
            return;
        }
		Vector3 pos = Script.DragPanel.transform.localPosition;
		// Tweens the panel up 100 per message over 0.2 s, but the clip range is set to the end
		// value at once.
		float height = pos.y+lines*100;
		TweenPosition.Begin(Script.DragPanel.gameObject, 0.2f, new Vector3(pos.x, height, pos.z));
	    Script.DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(409.44f, -height + 20.9f, 912.47f, 406.58f);
	}
}
