/*
 * Shows the boss event reward summary from a BossBonusWrap supplied through the static
 * Active(wrap). The wrap must be set before the frame opens: Active closes the frame straight away
 * when none is stored, and DeActive clears it. The static entry point stores the wrap, but opens
 * the frame only while the boss frame is active and BossFrame.IsConServToBattle is false. Refresh
 * picks the win or loss panel by whether a killer name is present, then writes rank, damage and
 * reward counts.
 */
using UnityEngine;

internal class BossBonusFrame : BaseFrame
{
    private BossBonusWrap m_Wrap;

    public BossBonusFrame()
        : base(FrameID.BOSS_BONUS_FRAME, "BossBonusFrame")
    {
    }

    private BossBonusFrameNGUI Script
    {
        get { return (FrameObj ? FrameObj.GetComponent<BossBonusFrameNGUI>() : null); }
    }

    public override void Init()
    {
        base.Init();
        if ((bool)Script)
        {
            Script.BtnOkListener.onClick = delegate
            {
                App.UI.DeActive(FrameID.BOSS_BONUS_FRAME);
            };
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if ((bool)Script)
        {
            // The win panel shows when killerName is non-empty, the loss panel when it is empty.
            Script.winObj.SetActive(m_Wrap.killerName != string.Empty || m_Wrap.killerName != string.Empty);
            Script.lossObj.SetActive(m_Wrap.killerName == string.Empty || m_Wrap.killerName == string.Empty);
            if (Script.winObj.activeInHierarchy)
            {
                Script.killerLabLabel.text = string.Format(TextConfig.dic[8002].value, m_Wrap.bossLv, m_Wrap.killerName);
            }
            else
            {
                Script.killerLabLabel.text = string.Format(TextConfig.dic[8001].value, m_Wrap.bossLv);
            }

            Script.playerRrankLabel.text = "[19f5ff]" + m_Wrap.aPlayerRank;
            Script.addUpHurtLabel.text = "[ff500a]" + m_Wrap.aPlayerToBossHurt.ToString("f0");
            // The reward arrays are parallel: bonusCounts[i] is the amount for bonusTypes[i].
            // Labels for types not found keep their previous text.
            for (int i = 0; i < m_Wrap.bonusWrap.bonusTypes.Length; i++)
            {
                if (m_Wrap.bonusWrap.bonusTypes[i] == (int)PlayerProp.AwardType.COIN)
                {
                    Script.getcoinLabel.text = "[19f5ff]" + m_Wrap.bonusWrap.bonusCounts[i];
                }

                if (m_Wrap.bonusWrap.bonusTypes[i] == 11)
                {
                    Script.getfuWenLabel.text = "[19f5ff]" + m_Wrap.bonusWrap.bonusCounts[i];
                }

                if (m_Wrap.bonusWrap.bonusTypes[i] == (int)PlayerProp.AwardType.GOLD)
                {
                    Script.getStoneLabel.text = "[19f5ff]" + m_Wrap.bonusWrap.bonusCounts[i];
                }
            }
        }
    }

    public override void Active()
    {
        if (m_Wrap == null)
        {
            base.DeActive();
            return;
        }

        base.Active();
        ScaleObj(Script ? Script.offsetObj : null, true, null);
    }

    public override void DeActive()
    {
        m_Wrap = null;
        // The wrap is cleared at once, but base.DeActive runs only when the shrink animation calls
        // back.
        ScaleObj(Script ? Script.offsetObj : null, false, delegate
        {
            base.DeActive();
        });
    }

    public void SetWrap(BossBonusWrap wrap)
    {
        m_Wrap = wrap;
    }

    public static void Active(BossBonusWrap wrap)
    {
        BossBonusFrame bossBonusFrame = App.UI.GetFrame(FrameID.BOSS_BONUS_FRAME) as BossBonusFrame;
        bossBonusFrame.SetWrap(wrap);
        BossFrame bossFrame = App.UI.GetActivedFrame(FrameID.BOSS_FRAME) as BossFrame;
        if (!(bossFrame == null) && !BossFrame.IsConServToBattle)
        {
            App.UI.Active(FrameID.BOSS_BONUS_FRAME);
        }
    }
}
