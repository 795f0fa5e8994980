/*
 * Reward pop-up that lists currencies, items and heroes from a BonusWrap under a title.
 * ActiveFrame stores the wrap and title on the registered frame and then activates it. Refresh
 * destroys the entries it created before, then adds one entry per known currency type, known item
 * and hero, and lays them out in the grid. It then resizes and moves the background pieces, title
 * and back button to fit the entry count. Opening scales the whole frame in; closing scales it out
 * and deactivates when the animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityFramework.Runtime;

/// <summary>
/// 奖励提示界面，用于展现抽卡，契约等抽出的奖励
/// </summary>
	class AwardHintFrame : BaseFrame
	{
		private BonusWrap _wrap;
		/// <summary>
		/// Entries created by the last Refresh, destroyed at the start of the next one so repeated
		/// refreshes do not stack entries.
		/// </summary>
		private List<GameObject> goList = new List<GameObject>();
        private string _title = string.Empty;
	
		public AwardHintFrame() : base(FrameID.AWARD_HINT_FRAME, "AwardHintFrame")
		{
		}
		
		private AwardHintFrameNGUI Script{
			get{ return FrameObj ? FrameObj.GetComponent<AwardHintFrameNGUI>() : null; }
		}
		
		public override void Init()
        {
            if (Script)
            {
                Script.BtnBackListener.onClick = delegate(GameObject go)
                {
                    App.UI.DeActive(ID);
                };
            }
			base.Init();
		}
		
		public override void Active()
		{
            base.Active();

            ScaleObj(Script ? Script.gameObject : null, true, delegate(GameObject go)
            {
                _disableViewports = true;
            });
		}
		
		public override void DeActive()
		{
            ScaleObj(Script ? Script.gameObject : null, false, delegate(GameObject go)
            {
                base.DeActive();
            });
		}
		
		public override void Refresh()
		{
			base.Refresh();
			if(_wrap == null || Script == null) 
				return;
			
			foreach(GameObject obj in goList)
			{
				NGUITools.Destroy(obj);
			}
			goList.Clear();
			int count = 0;
            Script.TitleLabel.text = _title;

			// bonusCounts is indexed in step with bonusTypes, and types missing from
			// AwardTypes.dic get no entry.
			if(_wrap.bonusTypes != null)
			{
				count = _wrap.bonusTypes.Length;
				for(int i = 0;i<_wrap.bonusTypes.Length;i++)
				{
					int type = _wrap.bonusTypes[i];
					int value = _wrap.bonusCounts[i];
					
					if(AwardTypes.dic.ContainsKey(type))
					{
						GameObject currencyObj =  UFRuntime.Instantiate(Script.CurrencyObj) as GameObject;
						
						currencyObj.transform.parent = Script.AwardsGrid.transform;
						currencyObj.transform.localScale = Vector3.one;
						currencyObj.transform.localPosition = Vector3.zero;
                        NGUITools.SetActive(currencyObj, true);
						
						UISprite sp = currencyObj.GetComponentInChildren<UISprite>();
						sp.spriteName = AwardTypes.dic[type].smallIcon;
						sp.MakePixelPerfect();
						
						UILabel lab = currencyObj.GetComponentInChildren<UILabel>();
						if(lab != null)
						{
							lab.text = "x" + value.ToString();
						}
						goList.Add(currencyObj);
					}
				}
			}
			
			// Items follow the same rule, using itemCounts and ItemConfig.dic.
			if(_wrap.itemIDs != null)
			{
				count = count + _wrap.itemIDs.Length;
				for(int i = 0;i<_wrap.itemIDs.Length;i++)
				{
					int ID = _wrap.itemIDs[i];
					int value = _wrap.itemCounts[i];
					
					if(ItemConfig.dic.ContainsKey(ID))
					{
						GameObject itemObj =  UFRuntime.Instantiate(Script.ItemObj) as GameObject;
						
						itemObj.transform.parent = Script.AwardsGrid.transform;
						itemObj.transform.localScale = Vector3.one;
						itemObj.transform.localPosition = Vector3.zero;
						NGUITools.SetActive(itemObj, true);
						
						ItemIconScript sp = itemObj.GetComponentInChildren<ItemIconScript>();
						if(sp != null)
						{
							ItemProp.RefreshUI(sp, ItemConfig.dic[ID]);
						}
						
						UILabel lab = itemObj.GetComponentInChildren<UILabel>();
						if(lab != null){
							lab.text = ItemConfig.dic[ID].name + "x" + value.ToString();
						}
							
						goList.Add(itemObj);
					}
				}
			}
			
			// Heroes are always shown, each with a count of 1.
			if(_wrap.heroIDs != null)
			{
				count = count + _wrap.heroIDs.Length;
				for(int i = 0;i<_wrap.heroIDs.Length;i++)
				{
					int ID = _wrap.heroIDs[i];
					int value = 1;
					GameObject heroObj =  UFRuntime.Instantiate(Script.HeroObj) as GameObject;
					
					heroObj.transform.parent = Script.AwardsGrid.transform;
					heroObj.transform.localScale = Vector3.one;
					heroObj.transform.localPosition = Vector3.zero;
					NGUITools.SetActive(heroObj, true);
						
					HeroIconScript sp = heroObj.GetComponentInChildren<HeroIconScript>();
					if(sp != null)
					{
						UnitProp.RefreshUI(sp, ID);
					}
					
					UILabel lab = heroObj.GetComponentInChildren<UILabel>();
					if(lab != null){
						lab.text = "x" + value.ToString();
					}
					
					goList.Add(heroObj);
				}
			}
			
			Script.AwardsGrid.Reposition();
			
			// count is the sum of the three array lengths. The grid is shifted up by half of
			// (count - 1) cells; for example, cellHeight 100 and count 3 give y = 100, so the rows
			// at 100, 0 and -100 are centred on the origin.
			float offset = Script.AwardsGrid.cellHeight * (count-1)/2;
			Vector3 vec = Script.AwardsGrid.transform.localPosition;
			Script.AwardsGrid.transform.localPosition = new Vector3(vec.x,offset,vec.z);
	
			//布局背景板高度
			Vector3 scale = Script.IconTexture.transform.localScale;
			// The backgrounds scale with the list height. With cellHeight 100 and count 3, sizeY
			// is 300, the icon backdrop gets height 320 and Bg2 gets height 480.
			float sizeY = Script.AwardsGrid.cellHeight*count;
			Script.IconTexture.transform.localScale = new Vector3(scale.x,sizeY+20,scale.z);
						
			Script.Bg2.transform.localScale = new Vector3(
				Script.Bg2.transform.localScale.x,
				sizeY+180,
				Script.Bg2.transform.localScale.z);
			
			// Bg1 sits sizeY/2 + 120 above Bg2's centre and Bg3 sits sizeY/2 + 85 below it, which
			// is +270 and -235 when sizeY is 300. The title follows Bg1, and the back button sits
			// 56 above Bg3.
			Script.Bg1.transform.localPosition = new Vector3(
				 Script.Bg1.transform.localPosition.x,
				 Script.Bg2.transform.localPosition.y+sizeY/2+120,
				Script.Bg1.transform.localPosition.z);
			
			Script.Bg3.transform.localPosition = new Vector3(
				 Script.Bg3.transform.localPosition.x,
				 Script.Bg2.transform.localPosition.y-sizeY/2-85,
				Script.Bg3.transform.localPosition.z);
			
			Script.TitleLabel.transform.localPosition = new Vector3(
				Script.TitleLabel.transform.localPosition.x,
				Script.Bg1.transform.localPosition.y,
				Script.TitleLabel.transform.localPosition.z);
				
			Script.BtnBackListener.transform.localPosition = new Vector3(
				Script.BtnBackListener.transform.localPosition.x,
				Script.Bg3.transform.localPosition.y+56,
				Script.BtnBackListener.transform.localPosition.z);
		}
		
		/// <summary>
		/// The wrap and title are stored only if the frame is registered with the UI manager;
		/// activation is requested either way.
		/// </summary>
		public static void ActiveFrame(BonusWrap wrap, string title)
		{
			AwardHintFrame tar = App.UI.GetFrame(FrameID.AWARD_HINT_FRAME) as AwardHintFrame;
			if(tar != null)
			{
				tar._wrap = wrap;
                tar._title = title;
			}
			
			App.UI.Active(FrameID.AWARD_HINT_FRAME);
		}
	}
