/*
 * Arena leaderboard frame. Init builds a fixed pool of 50 rank rows under the grid. RefreshRank
 * fills the leading rows with the given ArenaWrap entries and hides the rest. Active plays the
 * scale-in animation and, once it ends, requests the top list through pvpGetTops. Each filled row
 * gets click handlers that open the player detail frame or start a challenge through ArenaFrame.
 * Closing plays the scale-out first and deactivates only in its callback.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// 竞技场排行榜
/// </summary>
	class ArenaRank : BaseFrame
	{
        long lastRefreshMs = 0;

        /// <summary>
        /// Row pool created once in Init; its size caps how many entries RefreshRank can show.
        /// </summary>
        List<RankItemNGUI> mRankItemList = new List<RankItemNGUI>();
	
		public ArenaRank() : base(FrameID.ARENA_RANK_FRAME, "ArenaRank")
		{
		}

        private ArenaRankNGUI Script
        {
            get { return FrameObj ? FrameObj.GetComponent<ArenaRankNGUI>() : null; }
        }
		
		public override void Init()
		{
            if (Script)
            {
                const int count = 50;
                for (int i = 0; i < count; i++)
                {
                    var itemObj = UFRuntime.Instantiate(Script.RankItemObj) as GameObject;
                    if (itemObj != null)
                    {
                        // Zero-padded names such as 0007 keep the rows' names in numeric order
                        // when compared as strings.
                        itemObj.name = i.ToString("D4");
                        itemObj.transform.parent = Script.RankItemContainerGrid.transform;
                        itemObj.transform.localScale = Vector3.one;
                        // Rows are placed one cell height apart; for example, row 3 sits 3 *
                        // cellHeight below the grid origin.
                        itemObj.transform.localPosition = Vector3.down * (i * Script.RankItemContainerGrid.cellHeight);

                        mRankItemList.Add(itemObj.GetComponent<RankItemNGUI>());
                    }
                }

                Script.BtnBackListener.onClick = delegate(GameObject go)
                {
                    App.UI.DeActive(ID);
                };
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
                    // The leaderboard request goes out only after the opening animation completes,
                    // and only if the frame object still exists.
                    App.RPC.Remote.pvpGetTops();
                    _disableViewports = true;
                }
            });
        }
        public override void DeActive()
        {
            ScaleObj(Script ? Script.BtnBackListener.transform.parent.gameObject : null, false, delegate(GameObject go)
            {
                base.DeActive();

                //恢复缩放
                if (Script)
                    Script.BtnBackListener.transform.parent.localScale = Vector3.one;
            });
        }

        public override void Refresh()
        {
            base.Refresh();

            if (Script)
            {
            }
        }

        public void RefreshRank(ArenaWrap[] wraps)
        {
            if (wraps == null || Script == null)
                return;

            // With 20 wraps, rows 0-19 are filled and rows 20-49 are hidden. With more than 50
            // wraps, only the first 50 appear.
            for (int i = 0, iEnd = mRankItemList.Count; i < iEnd; i++)
            {
                mRankItemList[i].gameObject.SetActive(i < wraps.Length);

                if (i < wraps.Length)
                    FillRankItem(mRankItemList[i], wraps[i]);
            }
        }

        void FillRankItem(RankItemNGUI item, ArenaWrap wrap)
        {
            // Ranks 1 to 3 get ordinal text and their own rank sprite; any other rank shows its
            // plain number.
            switch (wrap.rank)
            {
                case 1:

                    item.LabRank.text = "1st";
                    item.RankBG.spriteName = "pvp_rank_1st_light";
                    break;
                case 2:

                    item.LabRank.text = "2nd";
                    item.RankBG.spriteName = "pvp_rank_2nd_light";
                    break;
                case 3:

                    item.LabRank.text = "3rd";
                    item.RankBG.spriteName = "pvp_rank_3rd_light";
                    break;
                default:

                    item.LabRank.text = wrap.rank.ToString();
                    break;
            }

            item.LabLvLabel.text = wrap.level.ToString();
            item.LabNameLabel.text = wrap.name.ToString();

            // The rank sprite and the highlighted backgrounds are used for every rank below 4.
            item.RankBG.enabled = wrap.rank < 4;
            item.BG0.spriteName = wrap.rank < 4 ? "xinxik_4" : "xinxik_3";
            item.BG1.spriteName = wrap.rank < 4 ? "tiao_02" : "tiao_01";

            // Handlers are assigned, not added. Each refill therefore replaces the row's previous
            // closures with new ones that capture the new wrap.
            item.itemListener.onClick = delegate(GameObject go)
            {
                ArenaPlayerInfoFrame.ActiveFrame(wrap);
            };

            item.AttackListener.onClick = delegate(GameObject go)
            {
                // A row that matches the player's own arena uid, or the player's own rank, shows
                // message 10006 instead of starting a challenge.
                if(wrap.uid == App.Prop.Player.ArenaUID || wrap.rank == App.Prop.Player.ArenaRank)
                {
                     MsgFrame.ActiveFrame(TextConfig.dic[10006].value, MsgFrame.MsgType.MSG_OK, null, null, string.Empty, true);

                        return;

                }
                
                ArenaFrame.ChallengeOfRank(wrap);

            };
        }
	}
