/*
 * Shows the battle victory screen. On each Refresh it reads the rewards from the battle state,
 * merges duplicate item drops and fills the coin and exp labels, scaled by the active event rates.
 * It then starts several animation chains: the team exp bar, the win stars, each hero's exp bar
 * and the looted items. Every chain moves on from its tween's onFinished callback, so stars and
 * items pop in one after another. Init swaps the hero and item icon widgets for UI-managed ones
 * once. DeActive removes scale tweens still attached to the stars and the banner.
 */
using System;
using System.Collections.Generic;
using tutorial;
using UnityEngine;

internal class BattleWinFrame : BaseFrame
{
    /// <summary>
    /// Callback that PlayExpBar invokes each time the bar fills and wraps to the next level.
    /// </summary>
    private delegate void OnLevelUP();

    /// <summary>
    /// Merged drops for display, rebuilt by MergeItemGotten on every Refresh; index k lines up with
    /// item slot WinItemScript[k].
    /// </summary>
    private List<ItemProp> _itemGotten = new List<ItemProp>();

    public BattleWinFrame()
        : base(FrameID.BATTLE_WIN_FRAME, "BattleWinFrame")
    {
    }

    /// <summary>
    /// Looked up on every access and null until the frame object exists, so callers test it before
    /// use.
    /// </summary>
    private BattleWinFrameNGUI Script
    {
        get { return (FrameObj ? FrameObj.GetComponent<BattleWinFrameNGUI>() : null); }
    }

    /// <summary>
    /// Fetched from the app state table on each access; it is null if that state is not a
    /// BattleState.
    /// </summary>
    public BattleState BattleState
    {
        get { return App.State.GetState(StateID.BATTLE_STATE) as BattleState; }
    }

    public override void Init()
    {
        // Icon widgets are replaced in place inside the slot arrays, so later Refresh calls fill
        // the replacement widgets.
        if (Script != null)
        {
            for (int i = 0; i < Script.WinHeroScript.Length; i++)
            {
                Script.WinHeroScript[i].IconScript = App.UI.ReplaceHeroIcon(Script.WinHeroScript[i].IconScript);
            }

            for (int j = 0; j < Script.WinItemScript.Length; j++)
            {
                Script.WinItemScript[j] = App.UI.ReplaceItemIcon(Script.WinItemScript[j]);
            }

            // Replay and exit share one handler; the flag only decides what happens to the stage
            // info frame around the return to the hall.
            OnExitClicked(Script.BtnReplayListener, true);
            OnExitClicked(Script.BtnExitListener, false);
            Script.BtnDataListener.onClick = delegate
            {
                App.UI.Active(FrameID.BATTLE_DATA_FRAME);
            };
        }

        base.Init();
    }

    /// <summary>
    /// Groups drops by item ID. The first ItemProp seen for an ID is kept, and later ones add their
    /// Count to it: drops (id 5, x1), (id 5, x2), (id 7, x1) become (5, x3) and (7, x1). The kept
    /// object comes from BattleState.ItemsGotten itself, so its Count is changed in place.
    /// </summary>
    private void MergeItemGotten()
    {
        Dictionary<int, ItemProp> dictionary = new Dictionary<int, ItemProp>();
        for (int i = 0; i < BattleState.ItemsGotten.Count; i++)
        {
            ItemProp itemProp = BattleState.ItemsGotten[i];
            if (dictionary.ContainsKey(itemProp.ID))
            {
                dictionary[itemProp.ID].Count += itemProp.Count;
            }
            else
            {
                dictionary.Add(itemProp.ID, itemProp);
            }
        }

        // The dictionary's value order decides which slot each merged item is shown in.
        _itemGotten.Clear();
        foreach (ItemProp value in dictionary.Values)
        {
            _itemGotten.Add(value);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (!(Script != null))
        {
            return;
        }

        MergeItemGotten();
        // The gain is multiplied by the active event rate and formatted with no decimals; for
        // example, 120 coins at rate 1.5 shows +180.
        Script.CoinLabel.text = "[19f5ff]+" + (BattleState.CoinGotten * App.Prop.GetActRate(PlayerProp.ActiveType.COPY_COIN_DROP)).ToString("f0");
        Script.ExpLabel.text = "[19f5ff]+" + (BattleState.ExpGotten * App.Prop.GetActRate(PlayerProp.ActiveType.COPY_TEAM_EXP_DROP)).ToString("f0");
        // The pre-battle level is recomputed from total exp minus the exp just gained. The
        // difference from the current level is the number of times the bar must fill: level 12 now
        // and level 10 before gives 2.
        int originLv = PlayerProp.CalcLevel(App.Prop.Player.ExpTotal - BattleState.ExpGotten);
        int lvUp = App.Prop.Player.Level - originLv;
        // The team bar is 136 units at full; LevelUpFrame.TryActive runs at every wrap past a full
        // bar.
        PlayExpBar(true, Script.ExpBarFGSprite, 136f, PlayerProp.CalcExpRate(App.Prop.Player.ExpTotal - BattleState.ExpGotten), PlayerProp.CalcExpRate(App.Prop.Player.ExpTotal), Script.LvLabel, lvUp, originLv, "[19f5ff]LV:{0:D}", delegate
        {
            LevelUpFrame.TryActive();
        });
        // The banner and stars start at zero scale so PlayWinStar can grow them in.
        Script.WinObj.transform.localScale = Vector3.zero;
        for (int i = 0; i < Script.WinStarObj.Length; i++)
        {
            Script.WinStarObj[i].transform.localScale = Vector3.zero;
        }

        // With at least one star, the chain starts at the first star; with none, WinObj is scaled
        // in instead.
        if (BattleState.WinStar > 0)
        {
            PlayWinStar(0);
        }
        else
        {
            PlayWinStar(-1);
        }

        // The replay button appears only when a stage config exists and it is both appraisal and
        // repeatable.
        NGUITools.SetActive(Script.BtnReplayListener.gameObject, BattleState.PveConf != null && BattleState.PveConf.isAppraisal && BattleState.PveConf.repeatable);
        // Only HeroProp units get hero slots; slots beyond their count are hidden.
        List<UnitProp> list = new List<UnitProp>();
        foreach (UnitProp item in BattleState.GetPlayerHero())
        {
            if (item is HeroProp)
            {
                list.Add(item);
            }
        }

        for (int j = 0; j < Script.WinHeroScript.Length; j++)
        {
            NGUITools.SetActive(Script.WinHeroScript[j].gameObject, j < list.Count);
            if (j >= list.Count)
            {
                continue;
            }

            // Hero exp is split with integer division, so any remainder is dropped: 100 exp over 3
            // heroes gives 33 each. The divisor is at least 1 here because j < list.Count.
            int heroExp = BattleState.HeroExps / list.Count;
            // Camp battles draw the icon with remaining HP.
            if (BattleState.BattleType == BattleType.CAMP)
            {
                UnitProp.RefresUIWithHp(Script.WinHeroScript[j].IconScript, list[j] as HeroProp);
            }
            else
            {
                UnitProp.RefreshUI(Script.WinHeroScript[j].IconScript, list[j]);
            }

            Script.WinHeroScript[j].ExpLabel.text = "EXP: +" + (heroExp * App.Prop.GetActRate(PlayerProp.ActiveType.COPY_HERO_EXP)).ToString("f0");
            // Levels gained are the level reached by the hero's exp plus its share, minus its
            // current level.
            int heroLvUp = HeroProp.CalcLevel(list[j].Exp + heroExp) - list[j].Level;
            Script.WinHeroScript[j].ExpFull.enabled = list[j].Level >= App.Prop.Player.HeroMaxLv;
            // A hero at the player's hero level cap gets a full bar of scale 100 and no animation.
            if (list[j].Level >= App.Prop.Player.HeroMaxLv)
            {
                Vector3 localScale = Script.WinHeroScript[j].ExpBar.transform.localScale;
                localScale.x = 100f;
                Script.WinHeroScript[j].ExpBar.transform.localScale = localScale;
            }
            else
            {
                // Hero bars are 100 units at full, write a plain level number into the icon's
                // label, and have no level-up callback.
                PlayExpBar(false, Script.WinHeroScript[j].ExpBar, 100f, HeroProp.CalcExpRate(list[j].Exp), HeroProp.CalcExpRate(list[j].Exp + heroExp), Script.WinHeroScript[j].IconScript.Level, heroLvUp, list[j].Level, null, null);
            }

            // The board stays visible only for heroes that level up; PlayHeroLvUp hides it when
            // its rise finishes.
            NGUITools.SetActive(Script.WinHeroScript[j].LvUPBord.gameObject, heroLvUp > 0);
            NGUITools.SetActive(Script.WinHeroScript[j].LvUP.gameObject, false);
            if (heroLvUp > 0)
            {
                PlayHeroLvUp(Script.WinHeroScript[j]);
            }
        }

        // Slots beyond the number of merged drops are hidden; shown slots start at zero scale so
        // PlayItem can pop them in.
        for (int k = 0; k < Script.WinItemScript.Length; k++)
        {
            NGUITools.SetActive(Script.WinItemScript[k].gameObject, k < _itemGotten.Count);
            if (k < _itemGotten.Count)
            {
                ItemProp.RefreshUI(Script.WinItemScript[k], _itemGotten[k]);
                ItemProp.ShowCount(Script.WinItemScript[k], _itemGotten[k].Count > 1);
                ItemProp.ShowEquipHint(Script.WinItemScript[k], _itemGotten[k]);
                Script.WinItemScript[k].transform.localScale = Vector3.zero;
                UIEventListener listener = Script.WinItemScript[k].Listener;
                // Copied into a per-iteration local, so each press handler keeps its own item's
                // config.
                ItemConfig itemConfig = _itemGotten[k].Conf;
                // Pressing shows the tooltip for this item; releasing passes null.
                listener.onPress = delegate (GameObject go, bool state)
                {
                    EquipToolTip.Instance.Show(state ? itemConfig : null);
                };
            }
        }

        // Starts the item pop chain at slot 0; it stops by itself when there are no drops.
        PlayItem(0);
    }

    public override void DeActive()
    {
        base.DeActive();
        // Closing mid-animation leaves TweenScale components that their onFinished never removed;
        // they are destroyed here.
        if ((bool)Script)
        {
            for (int i = 0; i < Script.WinStarObj.Length; i++)
            {
                TweenScale component = Script.WinStarObj[i].GetComponent<TweenScale>();
                if ((bool)component)
                {
                    UnityEngine.Object.Destroy(component);
                }
            }

            TweenScale winTween = Script.WinObj.GetComponent<TweenScale>();
            if ((bool)winTween)
            {
                UnityEngine.Object.Destroy(winTween);
            }
        }
    }

    /// <summary>
    /// Scales star idx, or WinObj when idx is negative, to full size over 0.3 s. On finish it
    /// starts the next star while idx + 1 is below WinStar: WinStar 3 runs stars 0, 1 and 2. The
    /// sound is chosen by the total star count, so every star in that run plays the three-star
    /// sound.
    /// </summary>
    private void PlayWinStar(int idx)
    {
        TweenScale tweenScale;
        if (idx >= 0)
        {
            tweenScale = TweenScale.Begin(Script.WinStarObj[idx], 0.3f, Vector3.one);
        }
        else
        {
            tweenScale = TweenScale.Begin(Script.WinObj, 0.3f, Vector3.one);
        }

        if (BattleState.WinStar == 1)
        {
            AudioMgr.PlaySE("battledown_star_one");
        }

        if (BattleState.WinStar == 2)
        {
            AudioMgr.PlaySE("battledown_star_two");
        }

        if (BattleState.WinStar == 3)
        {
            AudioMgr.PlaySE("battledown_star_three");
        }

        tweenScale.onFinished = delegate (UITweener tt)
        {
            UnityEngine.Object.Destroy(tt);
            if (idx + 1 < BattleState.WinStar)
            {
                PlayWinStar(idx + 1);
            }
        };
    }

    private void PlayItem(int idx)
    {
        // The chain ends at whichever runs out first, drops or slots. Each item starts at scale
        // 1.2 and settles to 1 over 0.3 s.
        if (idx < _itemGotten.Count && idx < Script.WinItemScript.Length)
        {
            Script.WinItemScript[idx].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            TweenScale tweenScale = TweenScale.Begin(Script.WinItemScript[idx].gameObject, 0.3f, Vector3.one);
            AudioMgr.PlaySE("battledown_pop_loot");
            tweenScale.onFinished = delegate (UITweener tt)
            {
                UnityEngine.Object.Destroy(tt);
                PlayItem(idx + 1);
            };
        }
    }

    /// <summary>
    /// Animates one bar pass per level. When lvUp &gt; 0, the pass runs to full width, calls
    /// onLvUp, then recurses from empty with lvUp - 1 and the label showing lvOld + 1. The last
    /// pass ends at toRate. Duration is 1.5 / (lvUp + 1): two level-ups give passes of 0.5 s, 0.75
    /// s and 1.5 s.
    /// </summary>
    private void PlayExpBar(bool isTeamExp, UISprite bar, float maxLength, float fromRate, float toRate, UILabel lvLabel, int lvUp, int lvOld, string lvFormat, OnLevelUP onLvUp)
    {
        if ((bool)Script)
        {
            if ((bool)lvLabel)
            {
                // Without a format string the label shows just the number.
                lvLabel.text = string.IsNullOrEmpty(lvFormat) ? lvOld.ToString() : string.Format(lvFormat, lvOld);
            }

            // Only the x scale is animated; y and z are kept from the bar's current scale.
            float y = bar.transform.localScale.y;
            float z = bar.transform.localScale.z;
            bar.transform.localScale = new Vector3(fromRate * maxLength, y, z);
            TweenScale tweenScale = TweenScale.Begin(bar.gameObject, 1.5f / ((float)lvUp + 1f), new Vector3(((lvUp > 0) ? 1f : toRate) * maxLength, y, z));
            tweenScale.onFinished = delegate (UITweener tt)
            {
                // Only the final pass destroys its tween; earlier passes leave it for the next
                // TweenScale.Begin on the same object.
                if (lvUp == 0)
                {
                    UnityEngine.Object.Destroy(tt);
                }
                else
                {
                    if (onLvUp != null)
                    {
                        onLvUp();
                    }

                    PlayExpBar(isTeamExp, bar, maxLength, 0f, toRate, lvLabel, lvUp - 1, lvOld + 1, lvFormat, onLvUp);
                }

                // The team bar plays the exp sound at the end of every pass, including each wrap.
                if (isTeamExp)
                {
                    AudioMgr.PlaySE("common_exp_up");
                }
            };
        }
    }

    /// <summary>
    /// Shows the level-up label at y -30 and moves it up to y 30 over 2 s, then hides the hero's
    /// level-up board.
    /// </summary>
    private void PlayHeroLvUp(BattleWinHeroScript heroScript)
    {
        heroScript.LvUP.transform.localPosition = new Vector3(0f, -30f, -10f);
        NGUITools.SetActive(heroScript.LvUP.gameObject, true);
        TweenPosition tweenPosition = TweenPosition.Begin(heroScript.LvUP.gameObject, 2f, new Vector3(0f, 30f, -10f));
        tweenPosition.onFinished = delegate (UITweener tt)
        {
            UnityEngine.Object.Destroy(tt);
            NGUITools.SetActive(heroScript.LvUPBord.gameObject, false);
        };
    }

    private void OnExitClicked(UIEventListener listener, bool replay)
    {
        listener.onClick = delegate
        {
            StageInfoFrame stageInfoFrame = App.UI.GetFrame(FrameID.STAGE_INFO_FRAME) as StageInfoFrame;
            // Replay leaves to the hall and then reopens the stage info frame on its current
            // stage. Exit sets MoveToLastPage before leaving, so the flag is in place when the
            // hall comes back.
            if (replay)
            {
                HallState.LeaveBattleToHall();
                if (stageInfoFrame != null)
                {
                    stageInfoFrame.DisplayStageByStageId(stageInfoFrame.StageId);
                }
            }
            else
            {
                if (stageInfoFrame != null)
                {
                    stageInfoFrame.MoveToLastPage = true;
                }

                HallState.LeaveBattleToHall();
            }
        };
    }
}
