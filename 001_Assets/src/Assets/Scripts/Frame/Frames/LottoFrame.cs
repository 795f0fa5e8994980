/*
 * Runs the lucky plate: OpenLottoFrame asks the server for the plate, and the static ActiveFrame
 * stores the received cells and refresh index, then refreshes the open frame or opens it. Draws,
 * plate refreshes and lucky-coin purchases are sent as RPCs after local checks. Each draw result
 * arrives in OnLottoResult, which shows the award, swaps in the replacement cell and, in repeat
 * mode, sends the next draw until no free draws or coins remain. Refresh redraws cells, highlight,
 * balances and the buy panel from _items, _resultIdx, _repeat and _buyCount.
 */
using System;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 幸运转盘界面：OpenLottoFrame请求转盘信息，服务器回应(LottoInfo)后显示；抽奖结果由OnLottoResult通知
/// 每日免费次数(LuckPlateConfig.dailyFreeCount)用完后每次消耗一个幸运币，幸运币用钻石购买
/// </summary>
class LottoFrame : BaseFrame
{
    public LottoFrame() : base(FrameID.LOTTO_FRAME, "LottoFrame") { }

    private LottoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<LottoFrameNGUI>() : null; }
    }

    /// <summary>
    /// 格子类型：货币奖励(awardType)，物品(id)
    /// </summary>
    private const int TYPE_AWARD = 1;
    private const int TYPE_ITEM = 2;

    /// <summary>
    /// Empty until server data arrives, so a Refresh before then hides every cell.
    /// </summary>
    private LottoItemWrap[] _items = new LottoItemWrap[0];
    /// <summary>
    /// Index into Conf.refreshPrices, clamped by RefreshPrice.
    /// </summary>
    private int _refreshIdx = 0;
    /// <summary>
    /// The cell highlighted as the last result; -1 means none and hides the blink marker.
    /// </summary>
    private int _resultIdx = -1;
    /// <summary>
    /// Auto-repeat draw mode, turned off on Active, by the once button and when no draw can be paid
    /// for.
    /// </summary>
    private bool _repeat = false;
    /// <summary>
    /// Coin count in the buy panel, kept at 1 or more by SetBuyCount.
    /// </summary>
    private int _buyCount = 1;

    /// <summary>
    /// Only the first LuckPlateConfig row is used.
    /// </summary>
    private LuckPlateConfig Conf { get { return LuckPlateConfig.arr[0]; } }

    private int LuckyCoin
    {
        get
        {
            ItemProp coin = App.Prop.GetItemByID(Conf.coinItemID);
            // Zero when the coin item is not held.
            return coin != null ? coin.Count : 0;
        }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.ItemTmpScript.ItemScript = App.UI.ReplaceItemIcon(Script.ItemTmpScript.ItemScript);
            // Each cell is cloned from the template and named by its two-digit index (00, 01,
            // ...); cell backgrounds are collected from the clones, and the template is hidden
            // afterwards.
            for (int i = 0; i < Script.ItemScript.Length; i++)
            {
                GameObject go = UFRuntime.Instantiate(Script.ItemTmpScript.gameObject) as GameObject;
                go.name = i.ToString("D2");
                go.transform.parent = Script.ItemTmpScript.transform.parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                Script.ItemScript[i] = go.GetComponent<SignScript>();
                Script.ItemBGSprite[i] = Script.ItemScript[i].SignBG;
            }
            Script.ItemTmpScript.gameObject.SetActive(false);
            Script.ItemIconTmpScript = App.UI.ReplaceItemIcon(Script.ItemIconTmpScript);

            Script.btn_lottoOnceListener.onClick = delegate(GameObject go)
            {
                _repeat = false;
                Lotto();
            };
            Script.btn_lottoRepeatListener.onClick = delegate(GameObject go)
            {
                // Toggling redraws the repeat marker; switching on starts a draw right away, and
                // switching off stops the chain at the next OnLottoResult.
                _repeat = !_repeat;
                Refresh();
                if (_repeat)
                {
                    Lotto();
                }
            };
            Script.btn_refreshListener.onClick = delegate(GameObject go)
            {
                // The price is fixed when the dialog opens; gold is checked on confirm.
                int price = RefreshPrice();
                MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[9104].value, price), delegate()
                {
                    if (App.Prop.Player.Gold < price)
                    {
                        PlayerProp.OnGoldLack();
                        return;
                    }
                    App.RPC.Remote.luckPlateRefresh();
                }, null);
            };
            Script.BtnAddGoldListener.onClick = delegate(GameObject go)
            {
                HallFrame.ActiveFrame(new RechargeData(false), false);
            };
            Script.BtnAddLuckyCoinListener.onClick = Script.luckyCoinBGListener.onClick = delegate(GameObject go)
            {
                ShowBuy(true);
            };
            Script.BtnAddListener.onClick = delegate(GameObject go)
            {
                SetBuyCount(_buyCount + 1);
            };
            Script.BtnSubListener.onClick = delegate(GameObject go)
            {
                SetBuyCount(_buyCount - 1);
            };
            Script.BtnMaxListener.onClick = delegate(GameObject go)
            {
                // The most coins current gold can buy; Math.Max guards a zero price. E.g. 950 gold
                // at price 100 gives 9, and a result of 0 becomes 1 in SetBuyCount.
                SetBuyCount((int)(App.Prop.Player.Gold / Math.Max(1, Conf.coinPrice)));
            };
            Script.BtnConfirmListener.onClick = delegate(GameObject go)
            {
                // The total is computed in 64 bits so a large count times price does not overflow
                // int; the panel closes once the request is sent.
                if (App.Prop.Player.Gold < (long)_buyCount * Conf.coinPrice)
                {
                    PlayerProp.OnGoldLack();
                    return;
                }
                App.RPC.Remote.luckPlateBuy(_buyCount);
                ShowBuy(false);
            };
            Script.BtnCloseListener.onClick = Script.MaskListener.onClick = delegate(GameObject go)
            {
                ShowBuy(false);
            };
            Script.priceDescLabel.text = TextConfig.dic[9101].value;
            Script.priceUnitLabel.text = TextConfig.dic[9102].value;
            ShowBuy(false);
        }
        base.Init();
    }

    public override void Active()
    {
        // Repeat mode is cleared so auto-drawing does not resume on reopen.
        _repeat = false;
        base.Active();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            for (int i = 0; i < Script.ItemScript.Length; i++)
            {
                SignScript s = Script.ItemScript[i];
                // Cells beyond the received list are hidden.
                LottoItemWrap item = i < _items.Length ? _items[i] : null;
                s.gameObject.SetActive(item != null);
                if (item == null)
                {
                    continue;
                }
                // Currency awards show the award-type icon; item cells draw the item only when its
                // config exists.
                s.GoldIcon.enabled = item.type == TYPE_AWARD;
                s.ItemScript.gameObject.SetActive(item.type == TYPE_ITEM);
                s.HeroScript.gameObject.SetActive(false);
                s.DoubleObj.SetActive(false);
                s.SignMask.SetActive(false);
                s.LabCount.text = "x" + item.count;
                if (item.type == TYPE_AWARD)
                {
                    s.GoldIcon.spriteName = AwardTypes.dic[item.awardType].smallIcon;
                }
                else if (ItemConfig.dic.ContainsKey(item.id))
                {
                    ItemProp.RefreshUI(s.ItemScript, ItemConfig.dic[item.id]);
                }
                // The winning cell gets a different background, and the blink marker moves onto
                // it.
                s.SignBG.spriteName = i == _resultIdx ? "xinxik_5" : "xinxik_3";
            }
            NGUITools.SetActive(Script.blinkRootObj, _resultIdx >= 0);
            if (_resultIdx >= 0 && _resultIdx < Script.ItemScript.Length)
            {
                Script.blinkRootObj.transform.position = Script.ItemScript[_resultIdx].transform.position;
            }

            Script.GoldLabel.text = App.Prop.Player.Gold.ToString();
            Script.luckyCoinLabel.text = LuckyCoin.ToString();
            // Shows the remaining free draws through text 9103, otherwise a cost of one coin.
            Script.lotto_priceLabel.text = App.Prop.Player.FreeLottoCnt > 0 ? string.Format(TextConfig.dic[9103].value, App.Prop.Player.FreeLottoCnt) : "1";
            Script.refresh_timeLabel.text = string.Format(TextConfig.dic[9105].value, RefreshPrice());
            Script.sp_repeatSprite.enabled = _repeat;
            // An open buy panel is redrawn so its held-coin count follows new balances.
            if (Script.BuyRootObj.activeSelf)
            {
                SetBuyCount(_buyCount);
            }
        }
    }

    /// <summary>
    /// 请求转盘信息
    /// </summary>
    public static void OpenLottoFrame()
    {
        App.RPC.Remote.luckPlateInfo();
    }

    /// <summary>
    /// 转盘信息(服务器回应)，界面未打开时打开
    /// </summary>
    public static void ActiveFrame(LottoItemWrap[] wraps, int refreshIdx)
    {
        // Does nothing if the frame is not registered; each new plate clears the previous result
        // highlight.
        LottoFrame frame = App.UI.GetFrame(FrameID.LOTTO_FRAME) as LottoFrame;
        if (frame == null)
        {
            return;
        }
        frame._items = wraps;
        frame._refreshIdx = refreshIdx;
        frame._resultIdx = -1;
        if (frame.Actived)
        {
            frame.Refresh();
        }
        else
        {
            HallFrame.ActiveFrame(new UIData(FrameID.LOTTO_FRAME));
        }
    }

    /// <summary>
    /// 抽中第idx格(奖励提示)，该格换成replaceItem；连抽时继续
    /// </summary>
    public void OnLottoResult(int idx, LottoItemWrap replaceItem)
    {
        _resultIdx = idx;
        // An index outside the cell list skips the award and the replacement but is still
        // recorded.
        if (idx >= 0 && idx < _items.Length)
        {
            LottoItemWrap won = _items[idx];
            BonusWrap bonus = new BonusWrap();
            // BonusWrap gets one entry under the won cell's type and empty arrays elsewhere, e.g.
            // an item cell with id 5 and count 3 gives itemIDs {5} and itemCounts {3}.
            bonus.bonusTypes = won.type == TYPE_AWARD ? new int[] { won.awardType } : new int[0];
            bonus.bonusCounts = won.type == TYPE_AWARD ? new int[] { won.count } : new int[0];
            bonus.itemIDs = won.type == TYPE_ITEM ? new int[] { won.id } : new int[0];
            bonus.itemCounts = won.type == TYPE_ITEM ? new int[] { won.count } : new int[0];
            bonus.heroIDs = new int[0];
            AwardHintFrame.ActiveFrame(bonus, TextConfig.dic[2400].value);
            if (replaceItem != null)
            {
                // The cell is replaced only after the award was built from its old contents.
                _items[idx] = replaceItem;
            }
        }
        Refresh();
        if (_repeat)
        {
            // Repeat continues while a free draw or a coin remains; otherwise it stops and the
            // frame redraws to clear the repeat marker.
            if (App.Prop.Player.FreeLottoCnt > 0 || LuckyCoin > 0)
            {
                App.RPC.Remote.luckPlateLoto();
            }
            else
            {
                _repeat = false;
                Refresh();
            }
        }
    }

    /// <summary>
    /// 抽一次：先用免费次数，再用幸运币，幸运币不足打开购买
    /// </summary>
    private void Lotto()
    {
        // With no free draw and no coin, repeat stops and the buy panel opens.
        if (App.Prop.Player.FreeLottoCnt <= 0 && LuckyCoin <= 0)
        {
            _repeat = false;
            App.UI.ErrorMsg(TextConfig.dic[9106].value);
            ShowBuy(true);
            return;
        }
        App.RPC.Remote.luckPlateLoto();
    }

    private int RefreshPrice()
    {
        int[] prices = Conf.refreshPrices;
        // Past the last price the last one holds: prices {10, 20, 50} with index 5 give 50, and an
        // empty list costs 0.
        return prices.Length > 0 ? prices[Math.Min(_refreshIdx, prices.Length - 1)] : 0;
    }

    private void ShowBuy(bool show)
    {
        Script.BuyRootObj.SetActive(show);
        if (show)
        {
            // Opening resets the count to 1; the coin item must have an ItemConfig entry.
            ItemConfig conf = ItemConfig.dic[Conf.coinItemID];
            ItemProp.RefreshUI(Script.ItemIconTmpScript, conf);
            Script.ItemNameLabel.text = conf.name;
            Script.LabPriceLabel.text = Conf.coinPrice.ToString();
            SetBuyCount(1);
        }
    }

    private void SetBuyCount(int count)
    {
        _buyCount = Math.Max(1, count);
        Script.CountLabel.text = string.Format(TextConfig.dic[2900].value, LuckyCoin);
        Script.SaleCountLabel.text = _buyCount.ToString();
        // The total uses 64-bit math: 3 coins at price 100 show 300.
        Script.LabTotalPriceLabel.text = ((long)_buyCount * Conf.coinPrice).ToString();
    }
}
