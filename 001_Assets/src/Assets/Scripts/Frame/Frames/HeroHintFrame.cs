/*
 * Shows how to obtain a hero's soul stone from HeroHintData: the stone icon, the owned/needed
 * count and the drop stages, one per PVE hint slot. Refresh reads _uiData each time and does
 * nothing when it is missing or of another type.
 */
using UnityEngine;

/// <summary>
/// 英雄灵魂石获取途径界面(HeroHintData)：拥有/需要的数量和掉落的关卡
/// </summary>
class HeroHintFrame : BaseFrame
{
    public HeroHintFrame() : base(FrameID.HERO_HINT_FRAME, "HeroHintFrame") { }

    private HeroHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HeroHintFrameNGUI>() : null; }
    }

    private HeroHintData UIData { get { return _uiData as HeroHintData; } }

    public override void Init()
    {
        if (Script)
        {
            Script.ItemScript = App.UI.ReplaceItemIcon(Script.ItemScript);
            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && UIData != null)
        {
            Script.NameLabel.text = UIData.Name;
            if (UIData.Item != null)
            {
                ItemProp.RefreshUI(Script.ItemScript, UIData.Item);
                ItemProp.ShowCount(Script.ItemScript, false);
                Script.CountLabel.text = UIData.Item.Count + "/" + UIData.NeedCount;

                int[] pveIDs = UIData.Item.Conf.getPVEIDs;
                // Slots past the item's stage list, or whose stage id App.Prop cannot resolve, are
                // hidden; 2 ids with 4 slots show 2.
                for (int i = 0; i < Script.PVEHintScript.Length; i++)
                {
                    PVEProp pve = i < pveIDs.Length ? App.Prop.GetPVEByID(pveIDs[i]) : null;
                    Script.PVEHintScript[i].gameObject.SetActive(pve != null);
                    if (pve != null)
                    {
                        // The last flag is true only when the item type is STONE.
                        PVEProp.RefreshUI(Script.PVEHintScript[i], pve, UIData.Item.Conf.type == (int)ItemProp.ItemType.STONE);
                    }
                }
                // The none label shows only when the item lists no stages at all, not when listed
                // ids fail to resolve.
                Script.NoneLabel.gameObject.SetActive(pveIDs.Length == 0);
                Script.PVEsGrid.repositionNow = true;
            }
        }
    }
}
