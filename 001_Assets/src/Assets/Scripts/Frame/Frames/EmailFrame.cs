/*
 * Mail screen. Init wires the buttons to server requests, and every Refresh rebuilds the mail list
 * and the open mail's content from App.Prop. _openUID names the mail being shown, and _awardMail
 * keeps the mail whose attachments were requested. When a later Refresh finds that mail gone from
 * App.Prop, the frame shows its rewards once. Opening a mail marks it read locally before
 * refreshing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 邮件界面，收到/删除邮件时刷新
/// 点开一封邮件显示内容并记为已读(只在本地)；有附件的领取附件(服务器发奖后删除邮件，这时弹出奖励)，
/// 没有附件的可以删除；清空删除所有没有附件的邮件
/// </summary>
class EmailFrame : BaseFrame
{
    public EmailFrame() : base(FrameID.EMAIL_FRAME, "EmailFrame") { }

    private EmailFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<EmailFrameNGUI>() : null; }
    }

    /// <summary>
    /// Clones currently in the mail and award grids; each Refresh destroys and rebuilds them.
    /// </summary>
    private List<GameObject> _mailObjs = new List<GameObject>();
    private List<GameObject> _awardObjs = new List<GameObject>();

    // 打开的邮件
    private long _openUID = 0;

    // 正在领取附件的邮件
    private MailProp _awardMail = null;

    public override void Init()
    {
        if (Script)
        {
            Script.MailItemObj.SetActive(false);
            Script.AwardItemObj.SetActive(false);

            Script.BtnCloseListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnClearListener.onClick = delegate(GameObject go)
            {
                MsgFrame.ActiveYesNo(TextConfig.dic[2110].value, delegate
                {
                    App.RPC.Remote.mailClear();
                });
            };
            Script.BtnGetAwardsListener.onClick = delegate(GameObject go)
            {
                // Only an open mail with an attachment is requested, and it is remembered so
                // Refresh can show its rewards after the server removes it.
                MailProp mail = App.Prop.GetMailByID(_openUID);
                if (mail != null && mail.isAttach())
                {
                    _awardMail = mail;
                    App.RPC.Remote.mailGetAwards(mail.UID);
                }
            };
            Script.BtnRemoveListener.onClick = delegate(GameObject go)
            {
                if (App.Prop.GetMailByID(_openUID) != null)
                {
                    App.RPC.Remote.mailRemove(_openUID);
                }
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (!Script)
        {
            return;
        }

        // 领取附件的邮件已被删除: 奖励已到账
        if (_awardMail != null && App.Prop.GetMailByID(_awardMail.UID) == null)
        {
            // The removed mail object still holds its award and item arrays, which become the
            // bonus shown. Hero IDs are always empty, and _awardMail is cleared so the hint
            // appears once.
            BonusWrap bonus = new BonusWrap();
            bonus.bonusTypes = _awardMail.AwardIDs;
            bonus.bonusCounts = _awardMail.AwardCounts;
            bonus.itemIDs = _awardMail.ItemIDs;
            bonus.itemCounts = _awardMail.ItemCounts;
            bonus.heroIDs = new int[0];
            AwardHintFrame.ActiveFrame(bonus, _awardMail.Title);
            _awardMail = null;
        }

        RefreshMails();
        RefreshContent();
    }

    // 邮件列表，新的在前
    private void RefreshMails()
    {
        ClearObjs(_mailObjs);
        List<MailProp> mails = App.Prop.Mails;
        // Walks the list backwards so the last mail in App.Prop.Mails is created first.
        for (int i = mails.Count - 1; i >= 0; i--)
        {
            MailProp mail = mails[i];
            GameObject obj = AddObj(Script.MailItemObj, Script.MailGridGrid, _mailObjs);
            EmailItemNGUI item = obj.GetComponent<EmailItemNGUI>();
            item.MailTitleLabel.text = mail.Title;
            item.MailFromLabel.text = mail.From;
            item.MailTimeLabel.text = mail.SendTime.ToString("yyyy-MM-dd HH:mm");
            NGUITools.SetActive(item.NewObj, !mail.IsOpened);
            NGUITools.SetActive(item.AttachObj, mail.isAttach());

            // The id is copied into a per-iteration local so each click handler opens its own
            // mail.
            long uid = mail.UID;
            UIEventListener.Get(obj).onClick = delegate(GameObject go)
            {
                OpenMail(uid);
            };
        }
        Script.MailGridGrid.Reposition();
    }

    // 打开的邮件的内容和附件
    private void RefreshContent()
    {
        ClearObjs(_awardObjs);
        MailProp mail = App.Prop.GetMailByID(_openUID);
        // If the open mail has been removed, the content panel is hidden and nothing else is
        // drawn.
        NGUITools.SetActive(Script.ContentObj, mail != null);
        if (mail == null)
        {
            return;
        }

        Script.TitleLabel.text = mail.Title;
        Script.FromLabel.text = mail.From;
        Script.ContentLabel.text = mail.Content;
        // Exactly one of the two buttons shows: collect for a mail with attachments, remove
        // otherwise.
        NGUITools.SetActive(Script.BtnGetAwardsListener.gameObject, mail.isAttach());
        NGUITools.SetActive(Script.BtnRemoveListener.gameObject, !mail.isAttach());

        for (int i = 0; i < mail.AwardIDs.Length; i++)
        {
            GameObject obj = AddObj(Script.AwardItemObj, Script.AwardGridGrid, _awardObjs);
            // Every award entry gets its count label, but gets an icon only when AwardTypes knows
            // the id; AwardCounts must be at least as long as AwardIDs.
            if (AwardTypes.dic.ContainsKey(mail.AwardIDs[i]))
            {
                obj.GetComponentInChildren<UISprite>().spriteName = AwardTypes.dic[mail.AwardIDs[i]].smallIcon;
            }
            obj.GetComponentInChildren<UILabel>().text = "x" + mail.AwardCounts[i];
        }
        for (int i = 0; i < mail.ItemIDs.Length; i++)
        {
            GameObject obj = AddObj(Script.AwardItemObj, Script.AwardGridGrid, _awardObjs);
            // An item id missing from ItemConfig leaves its cloned entry with the template's icon
            // and text.
            if (ItemConfig.dic.ContainsKey(mail.ItemIDs[i]))
            {
                obj.GetComponentInChildren<UISprite>().spriteName = ItemConfig.dic[mail.ItemIDs[i]].icon;
                obj.GetComponentInChildren<UILabel>().text = ItemConfig.dic[mail.ItemIDs[i]].name + "x" + mail.ItemCounts[i];
            }
        }
        Script.AwardGridGrid.Reposition();
    }

    private void OpenMail(long uid)
    {
        MailProp mail = App.Prop.GetMailByID(uid);
        if (mail == null)
        {
            return;
        }

        // The mail is recorded as open even when already read; RefreshMailState runs only for a
        // first open.
        _openUID = uid;
        if (!mail.IsOpened)
        {
            mail.IsOpened = true;
            App.Prop.RefreshMailState();
        }
        Refresh();
    }

    private static GameObject AddObj(GameObject tmp, UIGrid grid, List<GameObject> objs)
    {
        GameObject obj = UFRuntime.Instantiate(tmp) as GameObject;
        // Named by its index in the list, zero-padded, so the third clone is 02.
        obj.name = objs.Count.ToString("D2");
        obj.transform.parent = grid.transform;
        // Scale and position are reset after reparenting, and the clone is activated because Init
        // hid the template it copies.
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        NGUITools.SetActive(obj, true);
        objs.Add(obj);
        return obj;
    }

    private static void ClearObjs(List<GameObject> objs)
    {
        foreach (GameObject obj in objs)
        {
            // Destroys each tracked clone and empties the list so indices, and names, restart at
            // 00.
            NGUITools.Destroy(obj);
        }
        objs.Clear();
    }
}
