/*
 * Lists the player's items in a scrollable grid with filter tabs and a detail panel for the
 * selected item. RealRefresh filters App.Prop.Items by mode and tab, then queues one entry per
 * visible item, sorted by a generated name. Update takes one entry per frame, binds it to a pooled
 * icon object (growing the pool as needed) and repositions the grid. Clicking an icon fills the
 * detail panel, whose buttons open use, info, compose or sale frames. DeActive trims the pool back
 * to its initial size.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;

class ItemBagFrame : BaseFrame
{
	/// <summary>
	/// Icon objects pre-built in Init and kept across closes; only extras beyond this are
	/// destroyed.
	/// </summary>
	const int CACHE_COUNT = 32;

	ItemProp _selectItem;
	UIDraggablePanel _dragPanel;
	ItemProp.ItemType _typeFilter;
	List<GameObject> _itemObjs = new List<GameObject>();
	/// <summary>
	/// Pending icon bindings, consumed one per Update, so large bags fill in over several frames.
	/// </summary>
	List<ItemData> _todoQueue = new List<ItemData>();
    /// <summary>
    /// Suppresses the filter sound on the first tab change, which comes from the initial tab setup
    /// rather than a user switch.
    /// </summary>
    bool m_bFirstChange = true;

	/// <summary>
	/// One queued binding: the item, the pool slot it uses and the name given to the icon object.
	/// </summary>
	class ItemData
	{
		public ItemProp Item;
		public int Index;
		public string ObjName;
	}

	public ItemBagFrame()
		: base(FrameID.ITEM_BAG_FRAME, "ItemBagFrame")
	{ }

	ItemBagFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<ItemBagFrameNGUI>() : null; } }

	ItemBagData UIData { get { return _uiData as ItemBagData; } }

	public override void Init()
	{
		if (Script)
		{
			_dragPanel = FrameObj.GetComponentInChildren<UIDraggablePanel>();
			_dragPanel.calcBoundsUsingPanel = true;

			// The detail panel's icon is replaced through App.UI before any use, so later
			// RefreshUI calls target the returned script.
			Script.SubItemScript = App.UI.ReplaceItemIcon(Script.SubItemScript);

			for (int i = 0; i < Script.RowTabCheckbox.Length; i++) { InitTab(i, Script.RowTabCheckbox[i]); }

			// 创建缓存的物件原型
			for (int i = 0; i < CACHE_COUNT; i++)
			{
				GameObject clone = App.UI.InsItemIconTmp(Script.OffsetGrid.transform, Script.OffsetGrid.gameObject.layer);
				SysUtil.GetComponent<UIDragPanelContents>(clone).draggablePanel = _dragPanel;
				clone.SetActive(false);
				_itemObjs.Add(clone);
			}
		}

		base.Init();
	}

	protected override void RealRefresh()
	{
		base.RealRefresh();
		if (Script)
		{
			_todoQueue.Clear();
			// Tabs 3 and 4 (stone and consume) are hidden in flag mode, which lists only fragment
			// types.
			Script.RowTabCheckbox[3].gameObject.SetActive(!UIData.IsFlag);
			Script.RowTabCheckbox[4].gameObject.SetActive(!UIData.IsFlag);
			// Counts only items that pass every filter, so pool slots stay contiguous from 0.
			int realIndex = 0;
			for (int i = 0; i < App.Prop.Items.Count; i++)
			{
				ItemProp item = App.Prop.Items[i];

				if (item.Count <= 0)
				{
					continue;	// 0 个的不显示出来
				}

				// Each rejecting filter also drops the selection when the rejected item was the
				// selected one, so the detail panel never shows a hidden item.
				if (UIData.IsFlag && (item.Conf.type != (int)ItemProp.ItemType.EQUIP_FLAG && item.Conf.type != (int)ItemProp.ItemType.SCROLL_FLAG))
				{
					if (_selectItem == item)
					{
						_selectItem = null;
					}
					continue;
				}

				if (!UIData.IsFlag && (item.Conf.type == (int)ItemProp.ItemType.EQUIP_FLAG || item.Conf.type == (int)ItemProp.ItemType.SCROLL_FLAG))
				{
					if (_selectItem == item)
					{
						_selectItem = null;
					}
					continue;
				}

				if (_typeFilter != ItemProp.ItemType.UNKNOWN && item.Conf.type != (int)_typeFilter)
				{
					if (_selectItem == item)
					{
						_selectItem = null;
					}
					continue;
				}


				// In flag mode a higher count gives a smaller prefix: count 12 yields
				// "99999987_…", which sorts before count 5's "99999994_…"; otherwise the
				// zero-padded index keeps list order.
				_todoQueue.Add(new ItemData() { Item = item, Index = realIndex, ObjName = UIData.IsFlag ? (99999999 - item.Count).ToString("D8") + "_" + realIndex.ToString("D8") : realIndex.ToString("D8") });
				realIndex++;
			}
			// Sorting sets the order in which Update binds icons; Index still picks each one's
			// pool slot.
			_todoQueue.Sort(SortByName);

			// 重置物件
			for (int i = 0; i < _itemObjs.Count; i++)
			{
				_itemObjs[i].SetActive(false);
			}

			// The selection is shown only if it survived filtering and still has a positive count;
			// otherwise the panel is hidden.
			ShowSub(_selectItem != null && _selectItem.Count > 0 ? _selectItem : null);
			// 坐标归零
			_dragPanel.verticalScrollBar.scrollValue = 0;
		}
	}

	private static int SortByName(ItemData a, ItemData b)
	{
		return string.Compare(a.ObjName, b.ObjName);
	}

	public override void Refresh()
	{
		base.Refresh();
		if (Script && _typeFilter != ItemProp.ItemType.UNKNOWN)
		{
			// If the chosen tab does not fit the current mode, tab 0 is checked, and its handler
			// resets the filter to UNKNOWN.
			if (UIData.IsFlag && _typeFilter != ItemProp.ItemType.EQUIP_FLAG && _typeFilter != ItemProp.ItemType.SCROLL_FLAG) { Script.RowTabCheckbox[0].isChecked = true; }

			if (!UIData.IsFlag && (_typeFilter == ItemProp.ItemType.EQUIP_FLAG || _typeFilter == ItemProp.ItemType.SCROLL_FLAG)) { Script.RowTabCheckbox[0].isChecked = true; }
		}
		_needFresh = true;
	}

	/// <summary>
	/// 刷新物品
	/// </summary>
	/// <param name="item">物品</param>
	/// <param name="idx">序号，从0开始</param>
	private void RefreshItem(ItemProp item, int idx, string objName)
	{
		GameObject clone;
		// Grows the pool up to the needed slot: with 32 objects and idx 35, four clones (32–35)
		// are added.
		if (idx < _itemObjs.Count)
		{
			clone = _itemObjs[idx];
		}
		else
		{
			// 创建新的物件
			do
			{
				clone = App.UI.InsItemIconTmp(Script.OffsetGrid.transform, Script.OffsetGrid.gameObject.layer);
				SysUtil.GetComponent<UIDragPanelContents>(clone).draggablePanel = _dragPanel;
				clone.SetActive(false);
				_itemObjs.Add(clone);
			} while (_itemObjs.Count <= idx);
		}

		clone.name = objName;
		ItemIconScript iconScript = clone.GetComponent<ItemIconScript>();
		// Icon updates are bracketed by BeginModify and EndModify on the clone's panel.
		clone.GetComponent<UIPanel>().BeginModify();
		ItemProp.RefreshUI(iconScript, item, true/*显示数量*/, true /*显示灰色背景*/);

		bool select = false;
		// 如果物品是碎片类型 当碎片足够可选中
		if (item.Conf.type == (int)ItemProp.ItemType.SCROLL_FLAG || item.Conf.type == (int)ItemProp.ItemType.EQUIP_FLAG)
		{
			// A fragment icon is marked selectable when its owned count meets the amount its mix
			// target requires for this fragment id.
			if (App.Prop.ItemMixTargetDic.ContainsKey(item.ID))
			{
				ItemConfig conf = ItemConfig.dic[App.Prop.ItemMixTargetDic[item.ID]];
				for (int j = 0; j < conf.mixRequreIDs.Length; j++)
				{
					if (conf.mixRequreIDs[j] == item.ID)
					{
						select = conf.mixRequreCounts[j] <= item.Count;
						break;
					}
				}
			}
		}
		ItemProp.ShowSelect(iconScript, select);

		clone.SetActive(true);

		// The handler captures this item, so tapping shows the item bound at that refresh.
		iconScript.Listener.onClick = (go) =>
		{
			ShowSub(item);
		};

		clone.GetComponent<UIPanel>().EndModify();
	}

	private void ShowSub(ItemProp item)
	{
		_selectItem = item;

		Script.SubObj.SetActive(_selectItem != null);
		if (_selectItem != null)
		{
			ItemProp.RefreshUI(Script.SubItemScript, _selectItem);
			ItemProp.ShowCount(Script.SubItemScript, false);
			Script.SubNameLabel.text = "[eef8ff]" + _selectItem.Conf.name;
			// The count is shown in one color when positive and another when zero or below.
			Script.SubCountLabel.text = string.Format("[96afd2]" + TextConfig.dic[2900].value, (_selectItem.Count > 0 ? "[19f5ff]" : "[d20000]") + _selectItem.Count);
			Script.SalePriceLabel.text = "[19f5ff]" + _selectItem.Conf.salePrice;
			// 描述
			string s1 = string.Empty;
			string s2 = string.Empty;
			switch ((ItemProp.ItemType)_selectItem.Conf.type)
			{
				case ItemProp.ItemType.EQUIP:
					EquipConfig equipConf = EquipConfig.dic[_selectItem.ID];
					StringBuilder stringBuilder = new StringBuilder();
					for (int i = 0; i < equipConf.propIDs.Length; i++)
					{
						if ((int)equipConf.propValues[i] > 0)
						{
							// Values are truncated to int, and only properties above zero are
							// listed, one per line.
							stringBuilder.AppendLine(PropTypes.dic[equipConf.propIDs[i]].desc + " +" + (int)equipConf.propValues[i]);
						}
					}
					s1 = stringBuilder.ToString();
					s2 = _selectItem.Conf.desc;
					break;
				case ItemProp.ItemType.STONE:
				case ItemProp.ItemType.SCROLL:
				case ItemProp.ItemType.EQUIP_FLAG:
				case ItemProp.ItemType.SCROLL_FLAG:
					s1 = _selectItem.Conf.desc.Replace("\\n", "\n") + "\n";
					break;
				case ItemProp.ItemType.CONSUME:
					// Consume descriptions hold two parts split by '|': the first goes to the
					// upper label, the second to the lower one.
					var ss = _selectItem.Conf.desc.Split('|');
					if (ss.Length > 0)
					{
						s1 = ss[0].Replace("\\n", "\n") + "\n";
					}
					if (ss.Length > 1)
					{
						s2 = ss[1].Replace("\\n", "\n");
					}
					break;
			}
			Script.Desc1Label.text = "[00dc86]" + s1;
			Script.Desc2Label.text = "[96afd2]" + s2;
			Vector2 r = Script.Desc1Label.relativeSize;
			// The border and second label follow the first label's scaled height; for h 60, Desc2
			// sits at y 64.
			float h = r.y * Script.Desc1Label.transform.localScale.y;
			Script.DescBordSprite.transform.localScale = new Vector3(300, h, 1f);
			Script.Desc2Label.transform.localPosition = new Vector3(-140f, 124f - h, -2f);

			// 按钮
			bool direct = _selectItem.Conf.type == (int)ItemProp.ItemType.CONSUME && _selectItem.Conf.useType == 1;

			UILabel lb = Script.BtnInfoListener.gameObject.GetComponentInChildren<UILabel>();
			if (lb)
			{
				lb.text = "[ffffff]" + (UIData.IsFlag ? TextConfig.dic[3400].value : (direct ? TextConfig.dic[3401].value : TextConfig.dic[3402].value));
			}

			// Reads _selectItem when tapped, so it acts on whichever item the panel shows at that
			// moment.
			Script.BtnInfoListener.onClick = (go) =>
				{
					if (UIData.IsFlag)
					{
						ComposeHintFrame.ActiveFrame(_selectItem);
					}
					else if (_selectItem.Conf.type == (int)ItemProp.ItemType.CONSUME && _selectItem.Conf.useType == 1)
					{
						ItemUseFrame.ActiveFrame(_selectItem);
					}
					else
					{
						ItemInfoFrame.ActiveFrame(_selectItem);
					}
				};

			// 出售按钮
			Script.BtnSaleListener.onClick = (go) =>
			{
				SaleHintFrame.ActiveFrame(_selectItem);
			};
		}
	}

	public override void DeActive()
	{
		base.DeActive();
		ClearObjs();
	}

	void InitTab(int idx, UICheckbox cb)
	{
		UILabel lab = cb.GetComponentInChildren<UILabel>();
		// Only a checked state changes the filter, clears the selection and refreshes; the label
		// color updates on both states.
		cb.onStateChange = delegate(bool state)
		{
			if (state)
			{
				// 只能是这个值
				switch (idx)
				{
					case 0: _typeFilter = ItemProp.ItemType.UNKNOWN; break;
					case 1: _typeFilter = UIData.IsFlag ? ItemProp.ItemType.EQUIP_FLAG : ItemProp.ItemType.EQUIP; break;
					case 2: _typeFilter = UIData.IsFlag ? ItemProp.ItemType.SCROLL_FLAG : ItemProp.ItemType.SCROLL; break;
					case 3: _typeFilter = ItemProp.ItemType.STONE; break;
					case 4: _typeFilter = ItemProp.ItemType.CONSUME; break;
				}
				ShowSub(null);
				Refresh();

                if (m_bFirstChange)
                {
                    m_bFirstChange = false;
                }
                else
                {
                    AudioMgr.PlaySE("common_change_filter");
                }
			}

			lab.color = state ? new Color(1.0f, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1);
		};
	}

	/// <summary>
	/// 清除缓存的物件model
	/// </summary>
	private void ClearObjs()
	{
		// Destroys only the clones added beyond CACHE_COUNT and removes them from the list, so the
		// next open starts with the original 32.
		if (_itemObjs.Count > CACHE_COUNT)
		{
			for (int i = CACHE_COUNT; i < _itemObjs.Count; i++)
			{
				_itemObjs[i].GetComponent<UIPanel>().UpdateWidgetOnce = false;
				UFRuntime.Destroy(_itemObjs[i]);
			}
			_itemObjs.RemoveRange(CACHE_COUNT, _itemObjs.Count - CACHE_COUNT);
		}
	}

	public override void Active()
	{
		base.Active();
		_disableViewports = true;
	}

	public override void Update()
	{
		base.Update();
		// 更新拖拽队列
		if (Script && _todoQueue.Count > 0)
		{
			// Binds one queued icon per frame and repositions the grid after each one.
			ItemData item = _todoQueue[0];
			RefreshItem(item.Item, item.Index, item.ObjName);
			Script.OffsetGrid.Reposition();
			_todoQueue.RemoveAt(0);
		}
	}
}
