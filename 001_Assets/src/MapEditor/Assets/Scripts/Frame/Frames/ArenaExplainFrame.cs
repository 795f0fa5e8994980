/*
 * Explains the arena and shows the rewards for each rank band. Init swaps in item icons, fills one
 * award row per top-award slot from ArenaConfig's rank ranges and bonuses, and then runs
 * base.Init, which may activate and so refresh the frame. Refresh shows the award and the rank
 * band for the player's current arena rank. RefreshAward turns a bonus ID into visible coin, gold,
 * score and up to two item slots. Active and DeActive scale the back button's parent in and out.
 */
using System;
using UnityEngine;

class ArenaExplainFrame : BaseFrame
{
    public ArenaExplainFrame()
        : base(FrameID.ARENA_EXPLAIN_FRAME, "ArenaExplainFrame")
    {
    }

    private ArenaExplainFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<ArenaExplainFrameNGUI>() : null; } }

    public override void Init()
    {
        if (Script)
        {
            // The replaced icons are stored back into the award script so later RefreshAward calls
            // fill the new objects; their UIPanel components are then destroyed.
            Script.AwardScript.Item0 = App.UI.ReplaceItemIcon(Script.AwardScript.Item0);
            Script.AwardScript.Item1 = App.UI.ReplaceItemIcon(Script.AwardScript.Item1);
            UIPanel panel = Script.AwardScript.Item0.GetComponent<UIPanel>();
            if (panel)
            {
                UnityEngine.Object.Destroy(panel);
            }
            panel = Script.AwardScript.Item1.GetComponent<UIPanel>();
            if (panel)
            {
                UnityEngine.Object.Destroy(panel);
            }
            // The text holds literal backslash-n pairs, which are turned into real line breaks
            // here.
            Script.ContentLabel.text = TextConfig.dic[600].value.Replace("\\n", "\n");
            for (int i = 0; i < Script.TopAwardsScript.Length; i++)
            {
                Script.TopAwardsScript[i].Item0 = App.UI.ReplaceItemIcon(Script.TopAwardsScript[i].Item0);
                Script.TopAwardsScript[i].Item1 = App.UI.ReplaceItemIcon(Script.TopAwardsScript[i].Item1);
                panel = Script.TopAwardsScript[i].Item0.GetComponent<UIPanel>();
                if (panel)
                {
                    UnityEngine.Object.Destroy(panel);
                }
                panel = Script.TopAwardsScript[i].Item1.GetComponent<UIPanel>();
                if (panel)
                {
                    UnityEngine.Object.Destroy(panel);
                }
                // The loop keeps the last index j whose range value is at least i + 1 and stops at
                // the first smaller one; with rankRanges {10, 3, 1}, slot 2 (rank 3) gets j = 1.
                int bonusID = -1;
                int[] arr = ArenaConfig.arr[0].rankRanges;
                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] < i + 1)
                        break;
                    else
                        bonusID = j;
                }
                // bonusID is an index into rankBonus; the value found there is the bonus config ID
                // passed on.
                RefreshAward(Script.TopAwardsScript[i], ArenaConfig.arr[0].rankBonus[bonusID]);
            }

            Script.BtnBackListener.onClick = (btn) => { App.UI.DeActive(FrameID.ARENA_EXPLAIN_FRAME); };
        }
        // Called last so that, if the frame is already active, the base Refresh pass sees the
        // replaced icons and wired handlers.
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            int rank = App.Prop.Player.ArenaRank;
            int bonusID = 0;
            int min = -1;
            int max = -1;
            // Takes the first range the rank reaches or exceeds; with rankRanges {5000, 1000, 100}
            // and rank 300, index 2 matches, so max = 100 and min = 1000.
            for (int i = 0; i < ArenaConfig.arr[0].rankRanges.Length; i++)
            {
                if (rank >= ArenaConfig.arr[0].rankRanges[i])
                {
                    bonusID = ArenaConfig.arr[0].rankBonus[i];

                    max = ArenaConfig.arr[0].rankRanges[i];
                    if (i > 0)
                        min = ArenaConfig.arr[0].rankRanges[i - 1];
                    break;
                }
            }
            // When no range matched, bonusID stays 0 and min and max stay -1.
            RefreshAward(Script.AwardScript, bonusID);

            if (rank > 0)
            {
                // The band reads max, a dash, then min, or a second dash when min is not positive,
                // as for a match at index 0.
                Script.RankLabel.text = string.Format(TextConfig.dic[601].value, string.Empty + max + "-" + (min > 0 ? min.ToString() : "-"));
            }
            else
            {
                Script.RankLabel.text = string.Empty;
            }
        }
    }

    private void RefreshAward(ArenaAwardScript aas, int bonusID)
    {
        // Every slot is hidden first so a smaller or missing bonus leaves nothing from the
        // previous one on screen.
        aas.CoinObj.SetActive(false);
        aas.GoldObj.SetActive(false);
        aas.ScoreObj.SetActive(false);
        aas.Item0Obj.SetActive(false);
        aas.Item1Obj.SetActive(false);

        // An unknown bonus ID leaves all slots hidden.
        BonusConfig config = BonusConfig.dic.ContainsKey(bonusID) ? BonusConfig.dic[bonusID] : null;
        if (config == null)
            return;
        // awardIDs and awardCounts are read in parallel; coin and gold show the bare count, PVP
        // score adds an "x", and other award types are ignored.
        for (int i = 0; i < config.awardIDs.Length; i++)
        {
            switch ((PlayerProp.AwardType)config.awardIDs[i])
            {
                case PlayerProp.AwardType.COIN:
                    aas.CoinObj.SetActive(true);
                    aas.CoinLab.text = config.awardCounts[i].ToString();
                    break;
                case PlayerProp.AwardType.GOLD:
                    aas.GoldObj.SetActive(true);
                    aas.GoldLab.text = config.awardCounts[i].ToString();
                    break;
                case PlayerProp.AwardType.PVP_SCORE:
                    aas.ScoreObj.SetActive(true);
                    aas.ScoreLab.text = "x" + config.awardCounts[i];
                    break;
                default:
                    break;
            }
        }
        // Only the first two item IDs can be shown; itemCounts is read at the same index as
        // itemIDs.
        if (config.itemIDs.Length >= 1)
        {
            aas.Item0Obj.SetActive(true);
            ItemProp.RefreshUI(aas.Item0, ItemConfig.dic[config.itemIDs[0]]);
            aas.Item0Lab.text = "x" + config.itemCounts[0];
        }
        if (config.itemIDs.Length >= 2)
        {
            aas.Item1Obj.SetActive(true);
            ItemProp.RefreshUI(aas.Item1, ItemConfig.dic[config.itemIDs[1]]);
            aas.Item1Lab.text = "x" + config.itemCounts[1];
        }
    }
    public override void Active()
    {
        base.Active();

        // Pops the back button's parent object in from zero scale.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        // With no script, ScaleObj calls the callback at once, so the base deactivation still
        // runs.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, (obj) =>
        {
            base.DeActive();
        });
    }

    
}
