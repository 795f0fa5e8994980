/*
 * Shows a boss damage ranking as a list of up to ten pre-built rows. Init clones the row template
 * ten times into the grid and wires the back button. SetWrap replaces the stored entries, and
 * UpdateHp merges one damage update by player UID; both re-sort by damage, highest first. Refresh
 * hides every row and then fills one row per stored entry in sorted order. Entries past the tenth
 * are kept but never drawn, and nothing is redrawn until Refresh runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

class BossHurtRankFrame : BaseFrame
{
    /// <summary>
    /// Row components created once in Init; list index equals display position.
    /// </summary>
    private List<RankItemNGUI> mRankItemList = new List<RankItemNGUI>();
    /// <summary>
    /// Every known damage entry, kept sorted highest damage first by SetWrap and UpdateHp; it can
    /// hold more entries than there are rows.
    /// </summary>
    private List<BossDamWrap> m_DamRanks = new List<BossDamWrap>();

    /// <summary>
    /// Looked up on each access and null while the frame object does not exist, which is why
    /// callers test it first.
    /// </summary>
    private BossHurtRankFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<BossHurtRankFrameNGUI>() : null; } }

    public BossHurtRankFrame() : base(FrameID.BOSS_HURT_RANK_FRAME, "BossHurtRankFrame") { }

    public override void Init()
    {
        if (Script)
        {

            for (int i = 0; i < 10; ++i)
            {
                GameObject item = UFRuntime.Instantiate(Script.RankItemObj) as GameObject;
                if (item != null)
                {
                    // "D4" gives zero-padded names such as "0003", so sorting by name keeps the
                    // rows in index order.
                    item.name = i.ToString("D4");
                    item.transform.parent = Script.RankItemContainerGrid.transform;
                    item.transform.localScale = Vector3.one;
                    // Row i sits i cell heights below the first; with a cellHeight of 80, row 3
                    // lands at y = -240.
                    item.transform.localPosition = Vector3.down * (i * Script.RankItemContainerGrid.cellHeight);
                    mRankItemList.Add(item.GetComponent<RankItemNGUI>());
                }
            }

            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            // The template is hidden only after cloning, so only the copies are seen.
            Script.RankItemObj.SetActive(false);
        }

        base.Init();
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, true, delegate(GameObject go)
        {
            if (Script)
            {
                _disableViewports = true;
            }
        });
    }
    public override void DeActive()
    {
        // base.DeActive runs only in the callback, after the closing scale animation, and the
        // panel's scale is then set back to one.
        ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();
            if ( Script )
            {
                Script.BtnBackListener.transform.parent.localScale = Vector3.one;
            }
        });
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {

            // Every row is hidden first, so when the entry list shrinks, the rows past its new end
            // stay hidden.
            foreach (RankItemNGUI item in mRankItemList)
            {
                item.gameObject.SetActive(false);
            }

            RefreshRank(m_DamRanks);
        }
    }
    public void SetWrap(BossDamWrap[] damRanks)
    {
        m_DamRanks.Clear();
        m_DamRanks.AddRange(damRanks);
        // List.Sort is not stable, so entries with equal damage may swap places.
        m_DamRanks.Sort(SortRank);
    }
    void RefreshRank(List<BossDamWrap> damRanks)
    {
        // Entries past the row count are skipped; with 14 entries, rows 0–9 are filled and entries
        // 10–13 are not shown.
        int endNum = damRanks.Count;
        for (int i = 0; i < endNum; ++i)
        {
            if (i >= mRankItemList.Count)
            {
                continue;
            }
            mRankItemList[i].gameObject.SetActive(i < damRanks.Count);

            if ( i < mRankItemList.Count )
            {
                // The display rank is the 1-based position in the sorted list.
                FillRankItem(mRankItemList[i], damRanks[i], i + 1);
            }
        }
    }

    void FillRankItem(RankItemNGUI item, BossDamWrap wrap, int rank)
    {
        item.gameObject.SetActive(true);

        // Ranks 1 to 3 get ordinal text and a highlight sprite; any other rank shows its number
        // and leaves the RankBG sprite unchanged.
        switch (rank)
        {
            case 1: item.LabRank.text = "1st"; item.RankBG.spriteName = "pvp_rank_1st_light"; break;
            case 2: item.LabRank.text = "2nd"; item.RankBG.spriteName = "pvp_rank_2nd_light"; break;
            case 3: item.LabRank.text = "3rd"; item.RankBG.spriteName = "pvp_rank_3rd_light"; break;
            default: item.LabRank.text = rank.ToString(); break;
        }
        item.LabLvLabel.text = wrap.playerLv.ToString();
        item.LabNameLabel.text = wrap.playerName.ToString();
        // The bracketed prefix is an NGUI colour tag, and "f0" drops the decimals from the damage.
        item.LabAddupHurt.text = "[e64600]"+wrap.damage.ToString("f0");
        
        // 图像
        UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, wrap.playerIcon + ".bundle"), delegate(Texture tex)
        {
            // The loaded icon goes into a new material using the ColoredMask shader, with the mask
            // texture taken from the shared hero icon template.
            Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
            mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
            item.TexIcon.material = mat;
        });

        // These use wrap.rank from the data, not the rank argument: a value below 4 turns on
        // RankBG and picks the highlighted frame sprites.
        item.RankBG.enabled = (wrap.rank < 4);
        item.BG0.spriteName = wrap.rank < 4 ? "xinxik_4" : "xinxik_3";
        item.BG1.spriteName = wrap.rank < 4 ? "tiao_02" : "tiao_01";
    }

    public void UpdateHp(BossDamWrap wrap)
    {
        // Adds the incoming damage to every entry with the same UID, or appends the passed object
        // if there is none, then re-sorts. The rows change only on the next Refresh.
        bool found = false;
        foreach (BossDamWrap dam in m_DamRanks)
        {
            if (dam.playerUID == wrap.playerUID)
            {
                dam.damage += wrap.damage;
                found = true;
            }            
        }
        if (!found)
        {
            m_DamRanks.Add(wrap);
        }
        m_DamRanks.Sort(SortRank);
    }

    /// <summary>
    /// Descending comparison: damage 500 against 300 returns -1, so the 500 entry comes first.
    /// </summary>
    private int SortRank(BossDamWrap wrap1, BossDamWrap wrap2)
    {
        if (wrap1.damage == wrap2.damage)
        {
            return 0;
        }
        if (wrap1.damage > wrap2.damage)
        {
            return -1;
        }
        return 1;
    }
}
