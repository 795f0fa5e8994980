/*
 * Fragment compose popup. ActiveFrame stores the fragment item, and Target maps it to the item it
 * composes into through App.Prop.ItemMixTargetDic. Refresh shows either that target with its part
 * counts and coin cost or, with no target, just the fragment. The compose button checks mixability
 * and coins before sending the itemSynthesis request, and PlayMix refreshes when the composed item
 * is the current target.
 */
using UnityEngine;

/// <summary>
/// 碎片合成界面：碎片合成的目标道具、所需碎片和金币，合成成功(道具更新)时刷新
/// </summary>
class ComposeHintFrame : BaseFrame
{
    public ComposeHintFrame() : base(FrameID.COMPOSE_HINT_FRAME, "ComposeHintFrame") { }

    private ComposeHintFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ComposeHintFrameNGUI>() : null; }
    }

    private ItemProp _item;

    // 碎片合成的目标道具
    private ItemProp Target
    {
        get
        {
            if (_item == null || !App.Prop.ItemMixTargetDic.ContainsKey(_item.ID))
            {
                return null;
            }
            int targetID = App.Prop.ItemMixTargetDic[_item.ID];
            ItemProp target = App.Prop.GetItemByID(targetID);
            // A target the player does not hold is still shown, using a new ItemProp for the
            // target id.
            return target != null ? target : new ItemProp(targetID, 0);
        }
    }

    public override void Init()
    {
        if (Script)
        {
            // The item icon scripts are replaced before base.Init, and every later Refresh writes
            // to the replacements.
            Script.FlagItemScript = App.UI.ReplaceItemIcon(Script.FlagItemScript);
            Script.TargetItemScript = App.UI.ReplaceItemIcon(Script.TargetItemScript);
            Script.MaskListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            Script.BtnComposeListener.onClick = delegate(GameObject go)
            {
                // Target is read again on click so it reflects current items; the CanMix check
                // runs before the coin check, and the request is sent only if both pass.
                ItemProp target = Target;
                if (target == null || !target.CanMix())
                {
                    App.UI.ErrorMsg(TextConfig.dic[2503].value);
                    return;
                }
                if (App.Prop.Player.Coin < target.Conf.mixCost)
                {
                    PlayerProp.OnCoinLack();
                    return;
                }
                App.RPC.Remote.itemSynthesis(target.ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script && _item != null)
        {
            ItemProp.RefreshUI(Script.FlagItemScript, _item);
            ItemProp.ShowCount(Script.FlagItemScript, true);

            ItemProp target = Target;
            Script.TargetItemScript.gameObject.SetActive(target != null);
            Script.BtnComposeListener.gameObject.SetActive(target != null);
            // Without a target the target icon and compose button are hidden, and the fragment's
            // own name, description and count are shown with no coin cost.
            if (target == null)
            {
                Script.NameLabel.text = "[f0dcbe]" + _item.Conf.name;
                Script.DescLabel.text = "[96afd2]" + _item.Conf.desc;
                Script.CountLabel.text = string.Format(TextConfig.dic[2900].value, _item.Count);
                Script.CoinLabel.text = string.Empty;
                return;
            }

            ItemProp.RefreshUI(Script.TargetItemScript, target);
            ItemProp.ShowCount(Script.TargetItemScript, false);
            Script.NameLabel.text = "[f0dcbe]" + target.Conf.name;
            Script.DescLabel.text = "[96afd2]" + target.Conf.desc;
            string counts = string.Empty;
            // mixRequreCounts is read at the same index as mixRequreIDs, and each required id must
            // be in ItemConfig.dic or the indexer throws. Holding 3 of 10 renders name
            // [ff0000]3[-] / 10, with a held count below need shown in red.
            for (int i = 0; i < target.Conf.mixRequreIDs.Length; i++)
            {
                ItemProp part = App.Prop.GetItemByID(target.Conf.mixRequreIDs[i]);
                int have = part != null ? part.Count : 0;
                int need = target.Conf.mixRequreCounts[i];
                counts += (counts.Length > 0 ? "\n" : string.Empty) + ItemConfig.dic[target.Conf.mixRequreIDs[i]].name + " " +
                    (have < need ? "[ff0000]" + have + "[-]" : "[96afd2]" + have) + " / " + need;
            }
            Script.CountLabel.text = counts;
            Script.CoinLabel.text = "[19f5ff]" + target.Conf.mixCost;

            UILabel btnLabel = Script.BtnComposeListener.GetComponentInChildren<UILabel>();
            if (btnLabel)
            {
                // The label is greyed when CanMix is false; the click handler repeats the check
                // itself.
                btnLabel.text = (target.CanMix() ? "[ffffff]" : "[969696]") + TextConfig.dic[2905].value;
            }
        }
    }

    public static void ActiveFrame(ItemProp item)
    {
        ComposeHintFrame frame = App.UI.GetFrame(FrameID.COMPOSE_HINT_FRAME) as ComposeHintFrame;
        if (frame != null)
        {
            // The item is stored only when GetFrame returns a ComposeHintFrame; the frame is
            // activated either way.
            frame._item = item;
        }
        App.UI.Active(FrameID.COMPOSE_HINT_FRAME);
    }

    /// <summary>
    /// 合成成功(道具更新)
    /// </summary>
    public void PlayMix(int itemID)
    {
        ItemProp target = Target;
        // Refreshes only when the updated item is the current target, not on other item changes.
        if (target != null && target.ID == itemID)
        {
            Refresh();
        }
    }
}
