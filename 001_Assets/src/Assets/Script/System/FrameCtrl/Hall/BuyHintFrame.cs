/*
 * Confirmation dialog for buying one shop commodity. ActiveFrame stores the shop ID and commodity
 * on the frame and then activates it, and both Refresh and the buy button read those two fields.
 * Refresh shows the item icon and name, the owned and purchase counts, the price, the currency
 * sprite, and descriptions that depend on the item type. The buy button checks the player's
 * balance in the commodity's currency and shows a prompt for that currency when it falls short.
 * Otherwise it sends the buyShopItem RPC, and the dialog stays open.
 */
using System;
using System.Text;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

class BuyHintFrame : BaseFrame
{
	/// <summary>
	/// Both fields are set only by ActiveFrame.
	/// </summary>
	int _shopID;
	CommodityProp _goodProp;

	public BuyHintFrame() : base( FrameID.BUY_HINT_FRAME, "BuyHintFrame") { }

	private BuyHintFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<BuyHintFrameNGUI>() : null; } }

	public override void Init()
	{
		if (Script)
		{

            // The replacement icon script is stored back, so later item refreshes draw into it.
            Script.SubItemScript = App.UI.ReplaceItemIcon(Script.SubItemScript);
		    Script.BtnBuyListener.onClick = delegate(GameObject go)
		    {
                // Only these four currencies are checked; any other award type sends the request
                // with no local balance check.
                switch (_goodProp.AwardType)
                {
                case PlayerProp.AwardType.COIN:
                    if (App.Prop.Player.Coin < _goodProp.Price)
                    {
                        PlayerProp.OnCoinLack();
                        return;
                    }
                    break;
                case PlayerProp.AwardType.GOLD:
                    if (App.Prop.Player.Gold < _goodProp.Price)
                    {
                        // A gold shortage asks yes/no, and yes opens the hall frame's recharge
                        // page.
                        MsgFrame.ActiveYesNo( TextConfig.dic[501].value, delegate () { HallFrame.ActiveFrame(new RechargeData(false), false); }, null );
						return;
					}
					break;
				case PlayerProp.AwardType.PVP_SCORE:
  					if (App.Prop.Player.PVPScore < _goodProp.Price)
					{
                        App.UI.ErrorMsg(TextConfig.dic[502].value);
						return;
					}
					break;
				case PlayerProp.AwardType.CAMP_SCORE:
  					if (App.Prop.Player.CampScore < _goodProp.Price)
					{
                        App.UI.ErrorMsg(TextConfig.dic[504].value);
						return;
					}
					break;
                default:
                    break;
				}

		     	App.RPC.Remote.buyShopItem( _shopID, _goodProp.UID );  
            };

            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }	

		base.Init();
	}

	public override void Refresh()
	{
		base.Refresh();
        if (Script && _goodProp != null)
        {
            // An item the player does not own is replaced by a placeholder with count 0, so the
            // owned label reads 0.
            ItemProp prop = App.Prop.GetItemByID(_goodProp.ItemID);
            if (prop == null)
            {
                prop = new ItemProp(_goodProp.ItemID, 0);
            }
            // buyProp holds the purchase quantity and supplies the icon, name and description.
            ItemProp buyProp = new ItemProp(_goodProp.ItemID, _goodProp.Counts);
            ItemProp.RefreshUI(Script.SubItemScript, buyProp);
            // The icon's count badge is hidden because the counts are shown on separate labels.
            ItemProp.ShowCount(Script.SubItemScript, false);
            string name = buyProp.Conf.name;
            // Names under 8 characters are drawn at scale 24 and longer ones at 20; a 10-character
            // name gets 20.
            if (name.Length < 8)
            {
                Script.NameLabel.transform.localScale = new Vector3(24f, 24f, 24f);
            }
            else
            {
                Script.NameLabel.transform.localScale = new Vector3(20f, 20f, 20f);
            }
            Script.NameLabel.text = name;
            // The count gets one colour tag when positive and another at zero or below, and the
            // result is placed into text entry 2900.
            Script.CountLabel.text = string.Format(TextConfig.dic[2900].value, (prop.Count > 0 ? "[3e7aff]" : "[d20000]") + prop.Count);
            Script.BuyCountLabel.text = string.Format(TextConfig.dic[2901].value, (buyProp.Count > 0 ? "[3e7aff]" : "[d20000]") + buyProp.Count);
            Script.BuyPriceLabel.text = _goodProp.Price.ToString();

            // There is no default case, so any other award type keeps the previous sprite.
            switch (_goodProp.AwardType)
            {
            case PlayerProp.AwardType.COIN:
                Script.GoodImgSprite.spriteName = "jinbi";
                break;
            case PlayerProp.AwardType.GOLD:
                Script.GoodImgSprite.spriteName = "zuanshi";
                break;
            case PlayerProp.AwardType.PVP_SCORE:
                Script.GoodImgSprite.spriteName = "jiaodou_bi";
                break;
            case PlayerProp.AwardType.CAMP_SCORE:
                Script.GoodImgSprite.spriteName = "buji_bi";
                break;
            }

            string desc1 = string.Empty;
            string desc2 = string.Empty;
            // Equipment lists each stat with a positive value and shows the config text in the
            // second label. Stones and scrolls show the config text with literal "\n" turned into
            // newlines. Consumables split the text at '|' across the two labels. Other types leave
            // both labels empty.
            switch ((ItemProp.ItemType)buyProp.Conf.type)
            {
            case ItemProp.ItemType.EQUIP:
                EquipConfig equipConfig = EquipConfig.dic[buyProp.ID];
                StringBuilder equipSb = new StringBuilder();
                for (int i = 0; i < equipConfig.propIDs.Length; ++i)
                {
                    // Values are truncated to int before the test, so 0.6 becomes 0 and is
                    // skipped.
                    if ((int)equipConfig.propValues[i] <= 0)
                    {
                        continue;
                    }
                    // Each stat line reads as the stat name followed by " +" and the value, e.g. a
                    // stat with value 12 ends in " +12".
                    equipSb.AppendLine(PropTypes.dic[equipConfig.propIDs[i]].desc + " +" + (int)equipConfig.propValues[i]);
                }
                desc1 = equipSb.ToString();
                desc2 = buyProp.Conf.desc;
                break;
            case ItemProp.ItemType.STONE:
            case ItemProp.ItemType.SCROLL:
                desc1 = buyProp.Conf.desc.Replace("\\n", "\n") + "\n";
                break;
            case ItemProp.ItemType.CONSUME:
                string[] descs = buyProp.Conf.desc.Split('|');
                if (descs.Length > 0)
                {
                    desc1 = descs[0].Replace("\\n", "\n") + "\n";
                }
                if (descs.Length > 1)
                {
                    desc2 = descs[1].Replace("\\n", "\n");
                }
                break;
            }
            Script.Desc1Label.text = desc1;
            Script.Desc2Label.text = desc2;
            // The board height is label 1's relative height times its y scale; 3 lines at scale 20
            // give 60, so the board is 300×60 and Desc2 moves to y = 124 - 60 = 64.
            Vector2 relativeSize = Script.Desc1Label.relativeSize;
            float scale1 = relativeSize.y*Script.Desc1Label.transform.localScale.y;
            Script.DescBordSprite.transform.localScale = new Vector3(300, scale1, 1);
            Script.Desc2Label.transform.localPosition = new Vector3(-140, 124-scale1,-2);
        }
	}

	public override void Active()
	{
		base.Active();
        // Only the buy button's parent is scaled in; there is no completion callback.
        ScaleObj(Script ? Script.BtnBuyListener.transform.parent.gameObject : null, true, null);
	}

	public override void DeActive()
	{
        // base.DeActive is delayed until the closing scale animation ends.
        ScaleObj(Script ? Script.BtnBuyListener.transform.parent.gameObject : null, false, delegate(GameObject go)
		{
			base.DeActive();
		});
	}
	
	public static void ActiveFrame(int shopID, CommodityProp goodProp) 
	{
		// If the frame cannot be found, nothing is stored and nothing is activated.
		BuyHintFrame frame = App.UI.GetFrame( FrameID.BUY_HINT_FRAME ) as BuyHintFrame;

		if( frame != null )
		{
			frame._shopID = shopID;
			frame._goodProp = goodProp;
			App.UI.Active( FrameID.BUY_HINT_FRAME ); 
		}
	}

}
