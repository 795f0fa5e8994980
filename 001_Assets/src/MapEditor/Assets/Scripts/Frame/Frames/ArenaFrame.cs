/*
 * Drives the arena screen: defence team, rank, remaining challenges, cooldown countdown and a list
 * of opponents. Init swaps in hero icons, hides the challenger slots and wires buttons; it runs
 * base.Init last so any activation refresh sees that setup. Active asks the server for opponents
 * when none are held or the last one held no longer ranks above the player, and
 * RefeshChallengeTeams fills the slots from the reply. _showReset, kept up to date by RefreshReset
 * from LateUpdate, decides whether the change button refreshes opponents or offers a paid reset of
 * the cooldown or the challenge count. Starting a challenge passes through ChallengeOfRank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class ArenaFrame : BaseFrame
{
    public ArenaFrame() : base(FrameID.ARENA_FRAME, "ArenaFrame") { }

    private ArenaFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<ArenaFrameNGUI>() : null; } }

    /// <summary>
    /// Last result of ShowReset, read by the change button's handler to pick between refreshing and
    /// buying.
    /// </summary>
    private bool _showReset = false;
    /// <summary>
    /// Opponents received so far; RefeshChallengeTeams only appends to it, and Active looks at its
    /// last element.
    /// </summary>
    private List<ArenaWrap> mChallengeDataList = new List<ArenaWrap>();

    public override void Init()
    {
        if (Script)
        {
            for (int i = 0; i < Script.DefMembersScript.Length; ++i)
            {
                Script.DefMembersScript[i] = App.UI.ReplaceHeroIcon(Script.DefMembersScript[i]);
            }
            for (int i = 0; i < Script.PlayerChallengeScript.Length; i++)
            {
                // Slots stay hidden until opponent data arrives; each challenge button is
                // registered with the tutorial as "arena_challenge" plus its 1-based slot number.
                Script.PlayerChallengeScript[i].gameObject.SetActive(false);
				tutorial.TutorialManager.Get().RegistUIButton(Script.PlayerChallengeScript[i].BtnChallengeListener, "arena_challenge" + (i + 1));
            }

            Script.BtnSetListener.onClick = (go) => { TeamFrame.ActiveFrameByDef(); };
            Script.BtnManualListener.onClick = (go) => { App.UI.Active(FrameID.ARENA_EXPLAIN_FRAME); };
            Script.BtnRankingListener.onClick = (go) => { App.UI.Active(FrameID.ARENA_RANK_FRAME); };
            Script.BtnBattleRecordListener.onClick = (go) => { App.UI.Active(FrameID.ARENA_REPORT_FRAME); };
            Script.BtnAwardListener.onClick = (go) => { HallFrame.ActiveFrame(new ShopData(ShopProp.ShopType.abattoir), false); };
            Script.BtnChangeListener.onClick = (go) =>
            {
                // Reset mode: buy more challenges when they are used up, otherwise buy a cooldown
                // reset.
                if (_showReset)
                {
                    int cost = 0;
                    string content = string.Empty;
                    if (App.Prop.Player.PVPCount >= App.Prop.Player.MaxPVPCount)//挑战次数用完
                    {
                        // When daily challenge purchases are used up, only a message is shown and
                        // nothing is bought.
                        if (App.Prop.Player.DailyArena >= App.Prop.Player.MaxDailyArena)
                        {
                            MsgFrame.ActiveOK(TextConfig.dic[607].value, null);
                            return;
                        }
                        else
                        {
                            // The purchase count so far selects the price row, capped at arr.Count
                            // - 1; with 3 rows and DailyArena 5, row 2 is used.
                            PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyArena, PurchaseConfig.arr.Count - 1)];
                            cost = purchaseConfig.pvpCountPrice;
                            content = string.Format(TextConfig.dic[606].value, cost, App.Prop.Player.DailyArena, App.Prop.Player.MaxDailyArena).Replace("\\n", "\n");
                        }
                    }
                    else
                    {
                        // Same capping, but keyed by the number of cooldown resets bought today.
                        PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyArenaCD, PurchaseConfig.arr.Count - 1)];
                        cost = purchaseConfig.resetPvpCd;
                        content = string.Format(TextConfig.dic[605].value, cost, App.Prop.Player.DailyArenaCD).Replace("\\n", "\n");
                    }
                    // cost is fixed when the prompt opens; gold is checked only when the player
                    // confirms.
                    MsgFrame.ActiveYesNo(content,
                        () =>
                        {
                            if (App.Prop.Player.Gold < cost)
                            {
                                // Not enough gold offers the recharge screen instead of sending
                                // buyPVP.
                                MsgFrame.ActiveYesNo(TextConfig.dic[501].value, () => { HallFrame.ActiveFrame(new RechargeData(false), false); }, null);
                            }
                            else
                            {
                                App.RPC.Remote.buyPVP();
                            }
                        },
                        null);
                }
                else
                {
                    // Outside reset mode the button just requests a new set of opponents.
                    App.RPC.Remote.pvpChallengeTeams();
                }
            };
			tutorial.TutorialManager.Get().RegistUIButton(Script.BtnChangeListener, "arena_change");
			tutorial.TutorialManager.Get().RegistUIButton(Script.BtnSetListener, "arena_set");
        }
        // Runs after the setup above so base.Init's Active and Refresh see replaced icons and
        // wired buttons.
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            RefreshTeam();
            // Ranks 1 to 3 get ordinal suffixes; all others show the plain number.
            switch (App.Prop.Player.ArenaRank)
            {
                case 1:
                    Script.MyRankLabel.text = "1st";
                    break;
                case 2:
                    Script.MyRankLabel.text = "2nd";
                    break;
                case 3:
                    Script.MyRankLabel.text = "3rd";
                    break;
                default:
                    Script.MyRankLabel.text = App.Prop.Player.ArenaRank.ToString();
                    break;
            }
            // Shows remaining over maximum; with MaxPVPCount 5 and PVPCount 2 it reads "3 / 5".
            Script.ChallengeCountLabel.text = (App.Prop.Player.MaxPVPCount - App.Prop.Player.PVPCount) + " / " + App.Prop.Player.MaxPVPCount;
            RefreshReset();
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
        if (Script)
        {
            // The countdown shows only while a cooldown is running and challenges remain.
            if (App.Prop.Player.RemainPVPSec > 0 && App.Prop.Player.PVPCount < App.Prop.Player.MaxPVPCount)
            {
                if (Script.ChallengeTimeLabel.transform.parent.gameObject.activeInHierarchy == false)
                {
                    NGUITools.SetActive(Script.ChallengeTimeLabel.transform.parent.gameObject, true);
                }
                // Splits seconds into two-digit minutes and seconds; 125 becomes "02:05" before
                // the suffix text.
                int m = App.Prop.Player.RemainPVPSec / 60;
                int s = App.Prop.Player.RemainPVPSec % 60;
                Script.ChallengeTimeLabel.text = m.ToString("D2") + ":" + s.ToString("D2") + TextConfig.dic[2600].value;
            }
            else
            {
                if (Script.ChallengeTimeLabel.transform.parent.gameObject.activeInHierarchy == true)
                {
                    NGUITools.SetActive(Script.ChallengeTimeLabel.transform.parent.gameObject, false);
                }
            }
            // Re-runs RefreshReset only when the reset condition flips, such as when the cooldown
            // ends.
            if (_showReset != ShowReset())
            {
                RefreshReset();
            }
        }
    }

    private void RefreshReset()
    {
        // Shows the reset cost and switches the change button's label between the reset and
        // refresh texts.
        bool show = ShowReset();
        Script.ResetCostLabel.transform.parent.gameObject.SetActive(show);
        UILabel label = Script.BtnChangeListener.GetComponentInChildren<UILabel>();
        if (label)
        {
            label.text = show ? TextConfig.dic[2601].value : TextConfig.dic[2602].value;
        }
        if (show)
        {
            int cost = 0;
            // Uses the same price rows as the change button handler so the shown cost matches the
            // one charged.
            if (App.Prop.Player.PVPCount >= App.Prop.Player.MaxPVPCount)//挑战次数用完
            {
                PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyArena, PurchaseConfig.arr.Count - 1)];
                cost = purchaseConfig.pvpCountPrice;
            }
            else//CD
            {
                PurchaseConfig purchaseConfig = PurchaseConfig.dic[Math.Min(App.Prop.Player.DailyArenaCD, PurchaseConfig.arr.Count - 1)];
                cost = purchaseConfig.resetPvpCd;
            }
            Script.ResetCostLabel.text = cost.ToString();
        }
        // Stored so LateUpdate can detect the next change and the click handler knows the current
        // mode.
        _showReset = show;
    }

    private bool ShowReset()
    {
        // True only when the VIP level allows arena resets and either a cooldown is running or all
        // challenges are used.
        return App.Prop.Player.VIPConf.arenaResetable 
            && (App.Prop.Player.RemainPVPSec > 0 || App.Prop.Player.PVPCount >= App.Prop.Player.MaxPVPCount);
    }

    public override void Active()
    {
        base.Active();
        if (Script)
        {

            // A non-positive arena UID opens the player name frame instead of requesting
            // opponents.
            if (App.Prop.Player.ArenaUID <= 0)
            {
                PlayerNameFrame.ActiveFrame(false, true);
            }
            else if (mChallengeDataList.Count <= 0)
            {
                App.RPC.Remote.pvpChallengeTeams();
            }
            else if (mChallengeDataList[mChallengeDataList.Count - 1].rank >= App.Prop.Player.ArenaRank)
            {
                App.RPC.Remote.pvpChallengeTeams();
            }
        }
    }

    public void RefreshTeam()
    {
        if (Script)
        {
            // Team 7 is read as the arena defence team; team.Heros is indexed by slot and must
            // cover every defence slot.
            TeamProp team = App.Prop.GetTeamByID(7);
            if (team == null)
            {
                // Without that team every slot is cleared and the combat total is left as it was.
                for (int i = 0; i < Script.DefMembersScript.Length; i++)
                {
                    UnitProp.RefreshUI(Script.DefMembersScript[i], null);
                }
                return;
            }
            int sum = 0;
            for (int i = 0; i < Script.DefMembersScript.Length; i++)
            {
                // Empty slots hide the level and add nothing to the combat sum.
                UnitProp.RefreshUI(Script.DefMembersScript[i], team.Heros[i]);
                UnitProp.ShowLv(Script.DefMembersScript[i], team.Heros[i] != null);
                if (team.Heros[i] != null)
                {
                    sum += team.Heros[i].Combat;
                }
            }
            Script.DFightingCountLabel.text = sum.ToString();
        }
    }

    public void RefeshChallengeTeams(ArenaWrap[] wraps)
    {
        if (Script)
        {
            for (int i = 0; i < Script.PlayerChallengeScript.Length; i++)
            {
                // Slots beyond the number of wraps are hidden; the others are filled in order.
                NGUITools.SetActive(Script.PlayerChallengeScript[i].gameObject, i < wraps.Length);
                if (i < wraps.Length)
                {
                    mChallengeDataList.Add(wraps[i]);
                    FillChallenge(Script.PlayerChallengeScript[i], wraps[i]);
                }
            }
        }
    }

    private void FillChallenge(PlayerChallengeNGUI challengerScript, ArenaWrap wrap)
    {
        if (challengerScript == null || wrap == null)
            return;
        challengerScript.LabNameLabel.text = wrap.name;
        challengerScript.LvLabel.text = wrap.level.ToString();
        challengerScript.RankLabel.text = wrap.rank.ToString();

        int sum = 0;
        // The opponent's combat is the sum over fresh HeroProp objects parsed from each hero wrap.
        foreach (HeroWrap hero in wrap.heros)
        {
            HeroProp heroProp = new HeroProp();
            heroProp.ParseWrap(hero);
            sum += heroProp.Combat;
        }
        challengerScript.FightingLabel.text = sum.ToString();
        if (!string.IsNullOrEmpty(wrap.icon))
        {
            // The icon arrives asynchronously, so the callback can run after the slot has changed.
            UnityFramework.Resource.UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, wrap.icon + ".bundle"), (tex) =>
            {
                // Skips the material when the texture widget no longer exists by then.
                if (challengerScript.PlayIconTexture)
                {
                    Material temp = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                    // Takes its mask texture from the shared hero icon template so the portrait is
                    // masked the same way.
                    temp.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                    challengerScript.PlayIconTexture.material = temp;
                }
            });
        }
        // The handlers capture this wrap, so each slot challenges and shows the opponent it was
        // filled with.
        challengerScript.BtnChallengeListener.onClick = (go) =>
        {
            ChallengeOfRank(wrap);
        };
        challengerScript.IconListener.onClick = (go) => { ArenaPlayerInfoFrame.ActiveFrame(wrap); };
    }

    public static void ChallengeOfRank(ArenaWrap wrap)
    {
        // Refuses while a cooldown is running or PVPCount has reached pvpLimit from
        // PlayerInitConfig.
        if (App.Prop.Player.RemainPVPSec > 0 || App.Prop.Player.PVPCount >= PlayerInitConfig.arr[0].pvpLimit)
        {
            App.UI.ErrorMsg(TextConfig.dic[602].value);
            return;
        }

        // Opens the team frame for a PVP fight against the opponent's rank.
        TeamFrame.ActiveFrameByPVP(wrap.rank);
    }
}
