/*
 * Drives the recharge screen, which switches between a grid of gold packages and a VIP level
 * browser. Init builds one grid item per eligible store config and stores it in _rechargeDic under
 * the config id. Refresh then fills those items, so Init must run first. Whenever the view exists,
 * Refresh also updates the VIP progress header and the rate hint, and it reassigns the click
 * handlers each time. Clicking an item either pays its fixed price or, for a zero-price item,
 * opens a custom-amount popup, and both paths end in Pay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

internal class RechargeFrame : BaseFrame
{
    /// <summary>
    /// Filled once in Init and read in RefreshRecharge. Only configs that passed Init's filters get
    /// an entry, so later refreshes skip every other config.
    /// </summary>
    private Dictionary<int, RechargeScript> _rechargeDic = new Dictionary<int, RechargeScript>();
    /// <summary>
    /// Reset to max(1, player VIP) on every Refresh. The arrow buttons then move it one level at a
    /// time.
    /// </summary>
    private int _showVipLv; // 左右滑动的vip等级
    public static double MoneyGoldRate = 10;
    public static double MoneyBackRate = 1;
    public static double MoneyBackRateEx = 10;
    /// <summary>
    /// Set while a slide animation runs, so that arrow clicks during it are ignored. RefreshVIP
    /// clears it when the slide ends.
    /// </summary>
    private bool _vipDescMoving;

    public RechargeFrame() : base(FrameID.RECHARGE_FRAME, "RechargeFrame")
    {
    }

    private RechargeFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<RechargeFrameNGUI>() : null; }
    }

    private RechargeData UIData
    {
        get { return _uiData as RechargeData; }
    }

    public override void Init()
    {
        if (Script)
        {
            Script.BtnStateListener.onClick = delegate
            {
                // Flips between the package grid and the VIP view, then redraws the frame for the
                // new mode.
                UIData.ShowVIP = !UIData.ShowVIP;
                Refresh();
            };
            Script.BtnCloseListener.onClick = delegate
            {
                HallFrame.ClickBack();
            };
            Script.hintObj.SetActive(false);
            Script.BtnPayListener.onClick = delegate
            {
                App.PlatMgr.platFuc.SecPay(string.Empty);
            };
            Script.BtnCardListener.onClick = delegate
            {
                App.PlatMgr.platFuc.SecPay("card");
            };
            Script.BtnPayListener.gameObject.SetActive(!SysConf.FORBIDDEN_3RD);
            Script.BtnCardListener.gameObject.SetActive(!SysConf.FORBIDDEN_3RD);
            for (var i = 0; i < GoldStoreConfig.arr.Count; i++)
            {
                var conf = GoldStoreConfig.arr[i];
                // Eligible items are shown, non-first-charge configs whose group matches the
                // platform's pay config. Zero-price configs are dropped on the three listed
                // platforms because zero price means a player-entered amount elsewhere.
                if (conf.isFirstCharge) continue;
                if (!conf.isDisplay) continue;

                if (conf.group != App.PlatMgr.platFuc.GetPlatPayConfig()) continue;

                if ((App.PlatMgr.platFuc.GetPlatName() == "LX_Android" || App.PlatMgr.platFuc.GetPlatName() == "YYH_Android" || App.PlatMgr.platFuc.GetPlatName() == "IAP_Android") && conf.price == 0) continue;

                var go = UFRuntime.Instantiate(Script.RechargeTmpScript.gameObject) as GameObject;
                // Named by list index with two digits (index 3 gives "03"), so the grid can sort
                // items in config order.
                go.name = i.ToString("D2");
                go.transform.parent = Script.RechargeGridGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                var item = go.GetComponent<RechargeScript>();
                item.Icon.spriteName = conf.icon;
                item.Title.text = conf.name;
                // Cent prices are shown as currency units with two decimals, so a price of 1234 is
                // displayed as "12.34".
                if (conf.isCent)
                    item.Cost.text = (conf.price/100f).ToString("f2");
                else
                    item.Cost.text = conf.price.ToString();
                // Add throws if two displayed configs share an id, so config ids must be unique
                // here.
                _rechargeDic.Add(conf.id, item);
            }
            Script.RechargeGridGrid.repositionNow = true;
        }

        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();

        if (Script)
        {
            // Any manual browsing is discarded, and the browser restarts at the player's own
            // level, at least 1.
            _showVipLv = Math.Max(1, App.Prop.Player.VIP);
            Script.RechargeViewObj.SetActive(!UIData.ShowVIP);
            Script.VipViewObj.SetActive(UIData.ShowVIP);
            var descLabel = Script.BtnStateListener.gameObject.GetComponentInChildren<UILabel>();
            if (descLabel)
            {
                descLabel.text = UIData.ShowVIP ? TextConfig.dic[3700].value : TextConfig.dic[3701].value;
            }
            if (UIData.ShowVIP)
            {
                RefreshVIP();
            }
            else
            {
                RefreshRecharge();
            }
            if (true)
            {
                // At the top level no next config exists. The header then shows the current level
                // as next, "0" remaining and a full bar.
                var nextVipConf = VIPConfig.dic.ContainsKey(App.Prop.Player.VIP + 1) ? VIPConfig.dic[App.Prop.Player.VIP + 1] : null;
                Script.VipNowLabel.text = App.Prop.Player.VIP.ToString();
                Script.VipNextLabel.text = nextVipConf != null ? nextVipConf.id.ToString() : App.Prop.Player.VIP.ToString();
                Script.VipNextCountLabel.text = TextConfig.dic[3702].value + (nextVipConf != null ? (nextVipConf.expRequired - App.Prop.Player.VIPExp).ToString() : "0");
                Script.VipExpLabel.text = nextVipConf != null ? App.Prop.Player.VIPExp + "/" + nextVipConf.expRequired : App.Prop.Player.VIPExp + "/" + App.Prop.Player.VIPExp;
                // For example, 150 exp toward a 300 requirement gives 0.5 and a bar x scale of
                // 107.5 out of 215.
                float per = nextVipConf != null ? App.Prop.Player.VIPExp/(float) nextVipConf.expRequired : 1;
                Script.VipBarSprite.transform.localScale = new Vector3(215*per, 25, 1);
            }
            RefreshHint();
        }
    }

    private void RefreshVIP()
    {
        Script.VipMLabel.text = _showVipLv.ToString();
        // The side labels show the neighbouring levels. Each one is hidden at the lowest level (1)
        // or at the level just below VIPConfig.arr.Count - 1.
        Script.VipLLabel.text = (_showVipLv - 1).ToString();
        Script.VipRLabel.text = (_showVipLv + 1).ToString();
        Script.VipLLabel.transform.parent.gameObject.SetActive(_showVipLv > 1);
        Script.VipRLabel.transform.parent.gameObject.SetActive(_showVipLv < VIPConfig.arr.Count - 1);
        _vipDescMoving = false;
        // Any leftover tween is removed and the label is put back in the centre, so a redraw never
        // starts from a half-finished slide.
        Script.VipDescLabel.transform.localPosition = Vector3.zero;
        Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
        var posTween = Script.VipDescLabel.GetComponent<TweenPosition>();
        if (posTween)
        {
            UnityEngine.Object.Destroy(posTween);
        }
        Script.BtnLeftListener.onClick = delegate
        {
            if (_vipDescMoving) return;
            _vipDescMoving = true;
            _showVipLv--;
            // The old text slides out to the right, the label jumps to the left edge with the new
            // level's text, and it slides back in. The tween is then destroyed and RefreshVIP
            // redraws the labels and clears the moving flag.
            TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, new Vector3(700, 0, 0)).onFinished = delegate
            {
                Script.VipDescLabel.transform.localPosition = new Vector3(-700, 0, 0);
                Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
                TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, Vector3.zero).onFinished = tween =>
                {
                    UnityEngine.Object.Destroy(tween);
                    RefreshVIP();
                };
            };
        };
        Script.BtnRightListener.onClick = delegate
        {
            if (_vipDescMoving) return;
            _vipDescMoving = true;
            _showVipLv++;
            // This mirrors the left button: the text slides out to the left and comes back in from
            // the right.
            TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, new Vector3(-700, 0, 0)).onFinished = delegate
            {
                Script.VipDescLabel.transform.localPosition = new Vector3(700, 0, 0);
                Script.VipDescLabel.text = VIPConfig.dic[_showVipLv].desc.Replace("\\n", "\n");
                TweenPosition.Begin(Script.VipDescLabel.gameObject, 0.2f, Vector3.zero).onFinished = tween =>
                {
                    UnityEngine.Object.Destroy(tween);
                    RefreshVIP();
                };
            };
        };
    }

    private void RefreshHint()
    {
        if (Script)
        {
            // The template text is filled with MoneyGoldRate as {0} and MoneyBackRate as {1}.
            Script.GoldRateLabel.text = string.Format(TextConfig.dic[712].value.Replace("\\n", "\n"), RechargeFrame.MoneyGoldRate, RechargeFrame.MoneyBackRate);
        }
    }

    private void RefreshRecharge()
    {
        for (var i = 0; i < GoldStoreConfig.arr.Count; i++)
        {
            var conf = GoldStoreConfig.arr[i];
            if (conf.isFirstCharge) continue;

            if (_rechargeDic.ContainsKey(conf.id))
            {
                var item = _rechargeDic[conf.id];
                // A linked first-charge config (firstChargeID > 0) is shown in place of the base
                // one until the player has a recharge count above 0 for it. For example, id 5
                // linked to 105 shows 105 until RechargeDic[105] is 1, then shows 5.
                var confId = conf.firstChargeID > 0 ? conf.firstChargeID : conf.id;
                if (App.Prop.RechargeDic.ContainsKey(conf.firstChargeID))
                {
                    var rechargeCount = App.Prop.RechargeDic[conf.firstChargeID];
                    if (rechargeCount > 0)
                    {
                        confId = conf.id;
                    }
                }
                var realConf = GoldStoreConfig.dic[confId];
                if (realConf.isMonthCard)
                {
                    item.Desc.text = realConf.desc.Replace("\\n", "\n");
                    if (App.Prop.Player.MonthCard > 0)
                    {
                        item.Desc.text += "\n" + TextConfig.dic[10034].value + App.Prop.Player.MonthCard + TextConfig.dic[10035].value;
                    }
                }
                else if (realConf.isFirstCharge)
                {
                    if (!realConf.isRegular)
                    {
                        item.Desc.text = string.Empty;
                        // Only a GOLD bonus fills the description, using price times
                        // MoneyBackRateEx as {0}; for a price of 30 that gives 300. Without one
                        // the description stays empty.
                        for (var j = 0; j < realConf.bonusTypes.Length; j++) // 有没有返现, 有则算出返现额度
                        {
                            if (realConf.bonusTypes[j] == (int)PlayerProp.AwardType.GOLD)
                            {
                                var moneyBack = (int) (realConf.price*MoneyBackRateEx);
                                item.Desc.text = string.Format(realConf.desc.Replace("\\n", "\n"), moneyBack);
                                break;
                            }
                        }
                    }
                    else
                    {
                        item.Desc.text = realConf.desc.Replace("\\n", "\n");
                    }
                }
                else
                {
                    if (!realConf.isRegular)
                    {
                        item.Desc.text = string.Empty;
                        for (var j = 0; j < realConf.bonusTypes.Length; j++) // 有没有返现, 有则算出返现额度
                        {
                            if (realConf.bonusTypes[j] == (int)PlayerProp.AwardType.GOLD)
                            {
                                // Ordinary packages use MoneyBackRate instead, so a price of 30
                                // gives 30.
                                var moneyBack = (int) (realConf.price*MoneyBackRate);
                                item.Desc.text = string.Format(realConf.desc.Replace("\\n", "\n"), moneyBack);
                                break;
                            }
                        }
                    }
                    else
                    {
                        item.Desc.text = realConf.desc.Replace("\\n", "\n");
                    }
                }
                item.IconHot.enabled = realConf.isFirstCharge || realConf.isMonthCard;
                // Zero-price items hide the cost and currency parts and use the other background
                // sprite.
                item.Cost.gameObject.SetActive(realConf.price != 0);
                item.YuanObj.SetActive(realConf.price != 0);
                item.Bg.spriteName = realConf.price != 0 ? "xinxik_3" : "xinxik_5";
                var eventWrapper = item.gameObject.GetComponent<UIEventListener>();
                if (eventWrapper)
                {
                    // The handler is replaced on each refresh rather than added to. realConf is
                    // declared inside the loop body, so each item's closure holds its own config.
                    eventWrapper.onClick = delegate
                    {
                        // 非验证服下, 月卡大于三个月时不可再购买
                        if (!SysConf.IS_VERIFY_VERSION && realConf.isMonthCard && App.Prop.Player.MonthCard > 3)
                        {
                            App.UI.ErrorMsg(TextConfig.dic[711].value);
                            return;
                        }

                        // A zero price means the player types the amount in the hint popup. Its
                        // confirm and cancel handlers are rebound on every click to this item's
                        // config.
                        if (realConf.price == 0)
                        {
                            Script.hintObj.transform.localScale = Vector3.zero;
                            Script.hintObj.SetActive(true);
                            ScaleObj(Script.hintObj, true, null);

                            // On HW_Android, the native activity's HWhidebar method is called
                            // before the popup opens. Cancel calls HWshowbar.
                            if (App.PlatMgr.platFuc.GetPlatName() == "HW_Android")
                            {
                                //弹出华为虚拟键盘隐藏框
                                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                                jo.Call("HWhidebar", "hide");
                                Debug.LogError("################HWhidebar");
                            }

                            Script.BtnCancleListener.onClick = obj =>
                            {
                                if (App.PlatMgr.platFuc.GetPlatName() == "HW_Android")
                                {
                                    //隐藏华为虚拟键盘隐藏框
                                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                                    jo.Call("HWshowbar", "show");
                                    Debug.LogError("################HWshowbar");
                                }
                                ScaleObj(Script.hintObj, false, null);
                            };
                            Script.BtnPlayListener.onClick = obj =>
                            {
                                // Input is rejected when it does not parse as an int, has a
                                // leading "0" or contains any non-digit. So "050", "-5", "12a" and
                                // values past the int range all give the same error.
                                var isError = false;
                                int payNum = 0;
                                if (!int.TryParse(Script.InputPayInput.text, out payNum))
                                {
                                    isError = true;
                                }
                                if (Script.InputPayInput.text.StartsWith("0"))
                                {
                                    isError = true;
                                }
                                System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("^([0-9]{1,})$");
                                if (!re.IsMatch(Script.InputPayInput.text))
                                {
                                    isError = true;
                                }
                                if (isError)
                                {
                                    App.UI.ErrorMsg(TextConfig.dic[10036].value);
                                    return;
                                }
                                // Amounts above 1,000,000 get a separate error message.
                                if (payNum > 1000000)
                                {
                                    App.UI.ErrorMsg(TextConfig.dic[10037].value);
                                    return;
                                }
                                Pay(realConf, payNum);
                                Script.hintObj.SetActive(false);
                                ScaleObj(Script.hintObj, false, null);
                            };
                        }
                        else
                        {
                            // Fixed-price items are paid at their configured price without any
                            // prompt.
                            Pay(realConf, realConf.price);
                        }
                    };
                }
            }
        }
    }

    private void Pay(GoldStoreConfig realConf, int realPrice)
    {
        // The loading frame is shown before the order goes out. SetPay records the item id, a
        // quantity of 1, the price, the name and the description.
        App.UI.Active(FrameID.SLOADING_FRAME);
        App.PlatMgr.platFuc.SetPay(realConf.id, 1, realPrice, realConf.name, realConf.desc);
        if (App.PlatMgr.platFuc.IsNeedPayID())
        {
            // Platforms that need a pay id ask the server through buyGoodsM with the account name
            // and config id. Otherwise the platform pays directly, passing isMonthCard as "True"
            // or "False".
            App.RPC.Remote.buyGoodsM(App.Prop.Account.Name, realConf.id.ToString());
        }
        else
        {
            App.PlatMgr.platFuc.Pay("" + realConf.isMonthCard);
        }
        Logger.LogMsg("BuyGoodsM(" + App.Prop.Account.Name + "," + realConf.id.ToString() + ")");
    }
}
