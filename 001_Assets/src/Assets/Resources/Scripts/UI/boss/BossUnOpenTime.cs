/*
 * Runs the boss frame while the fight is closed. It shows the daily start time, counts down to it,
 * and displays the top three damage ranks as figures. Refresh wires the open-time button, builds
 * the start-time label, copies up to three entries of m_Wrap.topTen into m_RankData, and then
 * creates one UnitFigure per entry. DeActive releases those figures, and Update recomputes the
 * seconds left until the next start every frame.
 */
using UnityEngine;
using dalmetor;
using System.Collections.Generic;

class BossUnOpenTime : BossFrameLogic
{
    struct RankData
    {
        public int FigureId;
        public int SkinIdx;
        public string PlayerName;
    }
    Dictionary<int, RankData> m_RankData = new Dictionary<int, RankData>();
    List<UnitFigure> m_Figures = new List<UnitFigure>();

    public BossUnOpenTime(BossFrame bossFrame, BossFrameNGUI script)
        : base(bossFrame, script)
    { 
    }

    public override void Active(BossWrap wrap)
    {
        base.Active(wrap);
    }

    public override void Refresh(BossWrap wrap)
    {
        base.Refresh(wrap);

        m_Script.openTimeListener.onClick = OnBtnOpenTime;
        // Hour and minute are padded to two digits and shown in red, for example 09:05.
        m_Script.openTimeLabLabel.text = TextConfig.dic[8101].value + "[ff0000] "
            + BossDataConfig.dic[0].startTime[0].ToString("D2") + ":" + BossDataConfig.dic[0].startTime[1].ToString("D2")
            + " [-]" + TextConfig.dic[8102].value;
        m_Script.UnOpenObj.SetActive(true);

        InitTopThreeAndBossRankData();
        InitFigureAndName();
    }

    public override void DeActive()
    {
        base.DeActive();
        ClearFigures();
    }

    public override void Update()
    {
        base.Update();

        System.DateTime start = new System.DateTime(App.Clock.LocalTime.Year, App.Clock.LocalTime.Month, App.Clock.LocalTime.Day, BossDataConfig.dic[0].startTime[0], BossDataConfig.dic[0].startTime[1], 0);
        long startUts = DateTimeUtils.GetUtcMsByDateTime(start);
        // Example: with a start of 20:00 and a local time of 21:00, the difference is -3600 s.
        // That is negative, so 86400 is added, giving 82800 s, the time until tomorrow's start.
        long remainTime = (startUts - App.Clock.LocalUTCMillis) / 1000;

        if (remainTime < 0) remainTime += 24 * 3600;

        m_BossFrame.RefreshRemainOpenTime(remainTime);
    }

    void InitTopThreeAndBossRankData()
    {
        m_RankData.Clear();

        RankData data;
        for (int i = 0; i < m_Wrap.topTen.Length; i++)
        {
            // Only ranks 0 to 2 are kept. A shorter topTen leaves the higher keys absent.
            if (i >= 3) break;
            BossDamWrap rankData = m_Wrap.topTen[i];

            data = new RankData();
            // A figure ID of 0 is replaced with a random hero ID from HeroConfig, so each Refresh
            // may show a different hero for that rank.
            data.FigureId = rankData.figureID == 0 ? HeroConfig.arr[Random.Range(0, HeroConfig.arr.Count)].id : rankData.figureID;
            data.SkinIdx = rankData.skinIdx;
            data.PlayerName = rankData.playerName;

            m_RankData.Add(i, data);  
        }
    }

    void InitFigureAndName()
    {
        ClearFigures();

        // Indexed by rank. Ranks with no data stay null in the array passed to
        // RefreshUnOpenPlayerName.
        string[] playerNames = new string[3];
        foreach (var item in m_RankData)
        {
            int idx = item.Key;
            RankData data = item.Value;
            playerNames[idx] = item.Value.PlayerName;

            // Each load callback uses this iteration's idx and data, placing the figure by its
            // rank slot. The rank number is also passed where the figure name goes.
            UnitFigure figure = new UnitFigure(item.Value.FigureId, item.Key.ToString(), App.Instance.tk2dBossFrameCam.transform, (dalmetorAni) =>
            {
                InitFigure(dalmetorAni, idx, (float)FigureUnitConfig.dic[data.FigureId].battleScale);

                // Only the first-ranked figure plays the repeating win animation.
                if (idx == 0)
                {
                    PlayStrategyAni(dalmetorAni);
                }
            }, item.Value.SkinIdx);

            m_Figures.Add(figure);
        }

        m_BossFrame.RefreshUnOpenPlayerName(playerNames);
    }

    void OnBtnOpenTime(GameObject obj)
    {
        MsgFrame.ActiveFrame(m_Script.openTimeLabLabel.text + TextConfig.dic[8103].value, MsgFrame.MsgType.MSG_OK);
    }

    void ClearFigures()
    {
        if (m_Figures.Count == 0)
            return;

        foreach (var item in m_Figures)
        {
            item.DeInit();
        }
        m_Figures.Clear();
    }

    /// <summary>
    /// Every 5 seconds, plays 'win' once and then returns to 'idle'. The repeating timer asks to be
    /// removed once dalmetorAni compares equal to null.
    /// </summary>
    void PlayStrategyAni(dalmetorAnimator dalmetorAni)
    {
        Timer timer = null;
        NormalEvent evt = new NormalEvent();
        evt.CallbackEvent = (() => 
        {
            if(dalmetorAni == null)
            {
                App.aTimer.RemoveTimerLater(timer);
                return;
            }
             dalmetorAni.Play("win", dalmetorAnimator.WrapMode.Once, (info)=> 
             {
                 dalmetorAni.Play("idle");
             });
        });
        timer = App.aTimer.AddTimer(5.0f, evt, TimerType.Repeat);
    }
}
