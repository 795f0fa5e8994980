/*
 * Lists the player's funds from App.Prop.FundList, one row per fund, and claims today's bonus with
 * a single server call. Refresh reuses row objects cloned from a hidden template: it adds rows
 * when there are more funds than rows and hides surplus rows without destroying them.
 * RefreshMyFund just reruns Refresh for callers outside the frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 基金界面：玩家的基金(剩余天数、今日是否已领)，领取今日基金奖励(playerGetFundBonus)，基金变化时刷新
/// </summary>
class FundFrame : BaseFrame
{
    public FundFrame() : base(FrameID.FUND_FRAME, "FundFrame") { }

    private FundFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<FundFrameNGUI>() : null; }
    }

    /// <summary>
    /// Row pool; index i holds the row of the i-th fund in FundList's enumeration order, kept
    /// across Refreshes.
    /// </summary>
    private List<GameObject> _items = new List<GameObject>();

    public override void Init()
    {
        if (Script)
        {
            // The template stays hidden, and only its clones are shown.
            Script.FundItemObj.SetActive(false);
            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnGetListener.onClick = delegate(GameObject go)
            {
                // One request is sent as soon as any fund is unclaimed and has days left; if none
                // qualifies, text 9122 is shown and nothing is sent.
                foreach (FundWrap fund in App.Prop.FundList.Values)
                {
                    if (!fund.gotten && fund.remain > 0)
                    {
                        App.RPC.Remote.playerGetFundBonus();
                        return;
                    }
                }
                App.UI.ErrorMsg(TextConfig.dic[9122].value);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            int index = 0;
            foreach (FundWrap fund in App.Prop.FundList.Values)
            {
                if (index >= _items.Count)
                {
                    GameObject go = UFRuntime.Instantiate(Script.FundItemObj) as GameObject;
                    go.transform.parent = Script.FundGridGrid.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    _items.Add(go);
                }
                GameObject item = _items[index];
                // Rows are named by two-digit id, e.g. fund 7 becomes "07".
                item.name = fund.id.ToString("D2");
                item.SetActive(true);
                string name = GoldStoreConfig.dic.ContainsKey(fund.id) ? GoldStoreConfig.dic[fund.id].name : fund.id.ToString();
                item.transform.Find("NameLabel").GetComponent<UILabel>().text = string.Format(TextConfig.dic[9123].value, name);
                item.transform.Find("RemainLabel").GetComponent<UILabel>().text = TextConfig.dic[10034].value + fund.remain + TextConfig.dic[10035].value;
                // A fund shows text 9124 when it is already claimed or has no days left, and 9125
                // otherwise.
                item.transform.Find("StateLabel").GetComponent<UILabel>().text = TextConfig.dic[fund.gotten || fund.remain <= 0 ? 9124 : 9125].value;
                index++;
            }
            for (int i = index; i < _items.Count; i++)
            {
                _items[i].SetActive(false);
            }
            // With zero funds, hint 9121 replaces the empty grid; otherwise the hint is cleared.
            Script.HintLabel.text = index == 0 ? TextConfig.dic[9121].value : string.Empty;
            Script.FundGridGrid.repositionNow = true;
        }
    }

    public void RefreshMyFund()
    {
        Refresh();
    }
}
