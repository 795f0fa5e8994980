/*
 * Shows the rewards of a mop-up run as a popup. The static ActiveFrame closes the connecting
 * frame, stores the reward wraps and activates the frame. Refresh then clears the icons it built
 * earlier and calls RefreshMultiple, which builds one award row per wrap through FillMopupItem and
 * one merged strip of extra items. Every object that Refresh builds goes into itemGoList, so a
 * later Refresh or DeInit can destroy it. The back button closes the popup, and the back button's
 * parent panel scales in on Active and scales out before the frame really closes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityFramework.Runtime;

internal class MopUpHintFrame : BaseFrame
{
	/// <summary>
	/// Reward wraps set by ActiveFrame. Refresh draws nothing while this is null or empty.
	/// </summary>
	private MopupData _mopupData;
	/// <summary>
	/// Objects built by the refresh methods: award rows and the merged extra-item icons. They are
	/// destroyed on the next Refresh and on DeInit.
	/// </summary>
	private List<GameObject> itemGoList = new List<GameObject>();
	
	public MopUpHintFrame() : base(FrameID.MOPUP_HINT_FRAME, "MopUpHintFrame") { }
	
	private MopUpHintFrameNGUI Script
	{
		get { return FrameObj ? FrameObj.GetComponent<MopUpHintFrameNGUI>() : null; }
	}
	
	public override void Init()
	{
		base.Init();
		
		if(Script)
		{
			//--------------------------------------btn_back-----------------------------------------
			Script.BtnBackListener.onClick = delegate(GameObject go)
			{
				App.UI.DeActive(FrameID.MOPUP_HINT_FRAME);
			};
		}
	}
	
	public override void DeInit()
	{
		foreach(GameObject go in itemGoList)
		{
			NGUITools.Destroy(go);
		}
		
		base.DeInit();
	}
	
	public override void Active()
	{
		base.Active();
		
		ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, null);
	}
	
	public override void DeActive()
	{
		// The base close runs only in the callback once the shrink animation ends, so the panel
		// stays visible until then.
		ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate(GameObject go)
		{
			base.DeActive();
		});
	}

	public override void Refresh()
	{
		base.Refresh();
		
		if(!Script) return;
		
		// With no data or no wraps, this returns before the destroy loop, so any rows from an
		// earlier refresh stay on screen.
		if(_mopupData == null 
		   || _mopupData.Wraps.Length < 1)
		{
			return;
		}
		
		// Destroying an award row also destroys the item icons it holds, so those icons are never
		// tracked one by one.
		foreach(GameObject go in itemGoList)
		{
			NGUITools.Destroy(go);
		}
		
		RefreshMultiple();
	}
	
	public static void ActiveFrame(MopupWrap[] wraps)
	{
		App.UI.DeActive(FrameID.CONNECTING_FRAME);
		
		MopUpHintFrame frame = App.UI.GetFrame(FrameID.MOPUP_HINT_FRAME) as MopUpHintFrame;
		if(frame != null)
		{
			// The wraps are stored before activation so that the next refresh can read them.
			frame._mopupData = new MopupData(wraps);
			App.UI.Active(FrameID.MOPUP_HINT_FRAME);
		}
	}
	
	/// <summary>
	/// Fills the single-result labels and grids from the wrap at index and does nothing when index
	/// is out of range. A bonus type is only shown when a count exists at the same position. Item
	/// IDs with no ItemConfig entry are skipped.
	/// </summary>
	private void RefreshSingle(int index)
	{
		if(index >= _mopupData.Wraps.Length) return;
		
		for(int i=0; i<_mopupData.Wraps[index].bonusTypes.Length; ++i)
		{
			if(i >= _mopupData.Wraps[index].bonusCounts.Length) continue;

			if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.COIN)
			{
				Script.CoinLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
			}
			else if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.EXP)
			{
				Script.ExpLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
			}
		}
		
		//item
		for(int j=0; j<_mopupData.Wraps[index].itemIDs.Length; ++j)
		{
			int itemId = _mopupData.Wraps[index].itemIDs[j];
			if(!ItemConfig.dic.ContainsKey(itemId)) continue;
			
			GameObject itemObj = App.UI.InsItemIconTmp(Script.ItemsGrid.transform, Script.ItemsGrid.gameObject.layer);
			itemObj.transform.localPosition = Vector3.zero;
			ItemIconScript itemIcon = itemObj.GetComponent<ItemIconScript>();
			ItemProp.RefreshUI(itemIcon, ItemConfig.dic[itemId]);
			ItemProp.ShowCount(_mopupData.Wraps[index].itemCounts[j], itemIcon, true);
			
			itemGoList.Add(itemObj);
		}
		Script.ItemsGrid.Reposition();
		
		//extra item
		for(int j=0; j<_mopupData.Wraps[index].extraItemIDs.Length; ++j)
		{
			int itemId = _mopupData.Wraps[index].extraItemIDs[j];
			if(!ItemConfig.dic.ContainsKey(itemId)) continue;
			
			GameObject itemObj = App.UI.InsItemIconTmp(Script.ExtraItemsGrid.transform, Script.ItemsGrid.gameObject.layer);
			itemObj.transform.localPosition = Vector3.zero;
			ItemIconScript itemIcon = itemObj.GetComponent<ItemIconScript>();
			ItemProp.RefreshUI(itemIcon, ItemConfig.dic[itemId]);
			ItemProp.ShowCount(_mopupData.Wraps[index].extraItemCounts[j], itemIcon, true);
			
			itemGoList.Add(itemObj);
		}
		Script.ExtraItemsGrid.Reposition();
	}
	
	private void RefreshMultiple()
	{
		// Extra items from all wraps are merged by item ID with their counts added. For example,
		// wrap 0 gives item 7 ×2 and wrap 1 gives item 7 ×3, so one icon shows 5.
		Dictionary<int, int> extraItemDic = new Dictionary<int, int>();
		for(int i=0; i<_mopupData.Wraps.Length; ++i)
		{
			// Each row is cloned from the MopupAwardItem template and placed under the multi-row
			// grid. It is only switched on after FillMopupItem has filled it.
			GameObject obj = UFRuntime.Instantiate(Script.MopupAwardItem.gameObject) as GameObject;
			MopupAwardItemNGUI itemScript = obj.GetComponent<MopupAwardItemNGUI>();
			
			obj.transform.parent = Script.MultipleItemContainerGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.name = i.ToString() + "z";
			
			FillMopupItem(itemScript, i);
			
			for(int j=0; j<_mopupData.Wraps[i].extraItemIDs.Length; ++j)
			{
				int extraItemId = _mopupData.Wraps[i].extraItemIDs[j];
				if(!extraItemDic.ContainsKey(extraItemId))
				{
					extraItemDic.Add(extraItemId, _mopupData.Wraps[i].extraItemCounts[j]);
				}
				else
				{
					extraItemDic[extraItemId] += _mopupData.Wraps[i].extraItemCounts[j];
				}
			}
			
			NGUITools.SetActive(obj, true);
		}
		
		foreach(KeyValuePair<int, int> pair in extraItemDic)
		{
			int itemId = pair.Key;
			// Merged IDs with no ItemConfig entry get no icon.
			if(!ItemConfig.dic.ContainsKey(itemId)) continue;
			
			GameObject itemObj = App.UI.InsItemIconTmp(Script.ExtraItemsGrid.transform, Script.ExtraItemsGrid.gameObject.layer);
			itemObj.transform.localPosition = Vector3.zero;
			ItemIconScript itemIcon = itemObj.GetComponent<ItemIconScript>();
			ItemProp.RefreshUI(itemIcon, ItemConfig.dic[itemId]);
			ItemProp.ShowCount(pair.Value, itemIcon, true);
			
			itemGoList.Add(itemObj);
		}
		Script.ExtraItemsGrid.Reposition();
		// The row grid is laid out after all rows exist. Its parent panel is then moved back to
		// the origin and given a fixed clip rectangle, so the list starts at its top.
		Script.MultipleItemContainerGrid.Reposition();
		Script.MultipleItemContainerGrid.transform.parent.transform.localPosition = Vector3.zero;
		UIPanel panel = Script.MultipleItemContainerGrid.transform.parent.GetComponent<UIPanel>();
		panel.clipRange = new Vector4(-23.53f, -33f, 561.19f, 502.8f);
	}
	
	/// <summary>
	/// Writes a wrap's coin and experience totals and item icons into one award row. The title is
	/// filled from text 2300 with the 1-based run number, so index 0 shows as 1. The row itself is
	/// added to itemGoList for later destruction.
	/// </summary>
	private void FillMopupItem(MopupAwardItemNGUI item, int index)
	{
		if(index >= _mopupData.Wraps.Length) return;
		
		for(int i=0; i<_mopupData.Wraps[index].bonusTypes.Length; ++i)
		{
			if(i >= _mopupData.Wraps[index].bonusCounts.Length) continue;

			if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.COIN)
			{
				item.MultiCoinLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
			}
			else if(_mopupData.Wraps[index].bonusTypes[i] == (int)PlayerProp.AwardType.EXP)
			{
				item.MultiExpLabel.text = _mopupData.Wraps[index].bonusCounts[i].ToString();
			}
		}
		
		//item
		for(int j=0; j<_mopupData.Wraps[index].itemIDs.Length; ++j)
		{
			int itemId = _mopupData.Wraps[index].itemIDs[j];
			if(!ItemConfig.dic.ContainsKey(itemId)) continue;
			
			GameObject itemObj = App.UI.InsItemIconTmp(item.MultiItemsGrid.transform, item.MultiItemsGrid.gameObject.layer);
			itemObj.transform.localPosition = Vector3.zero;
			ItemIconScript itemIcon = itemObj.GetComponent<ItemIconScript>();
			ItemProp.RefreshUI(itemIcon, ItemConfig.dic[itemId]);
			ItemProp.ShowCount(_mopupData.Wraps[index].itemCounts[j], itemIcon, true);
		}
		item.MultiItemsGrid.Reposition();
		item.MutiItemTitleLabel.text = string.Format(TextConfig.dic[2300].value, index + 1);
		
		itemGoList.Add(item.gameObject);
	}
}
