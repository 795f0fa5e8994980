/*
 * Arena battle report list. Init builds a pool of 10 report rows, and Refresh fills them from
 * App.Prop.PVPReports in reverse order, so the last stored report appears first. Each row shows
 * the opponent's level, name and portrait, how long ago the battle took place, win or loss, and
 * the rank gained or lost. Opening the frame loads battle map 103. Closing releases that map
 * unless a replay was clicked; the replay button shows the connecting frame and requests the
 * replay from the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityFramework.Resource;
using UnityFramework.Runtime;
using Math = System.Math;

/// <summary>
/// 竞技场战报
/// </summary>
	class ArenaReport : BaseFrame
	{
        /// <summary>
        /// Set by a replay click and cleared on each Active; it decides whether DeActive releases
        /// the battle map.
        /// </summary>
        bool _clickedReplay;
        List<ReportItemNGUI> mReportItemList = new List<ReportItemNGUI>();
	
		public ArenaReport() : base(FrameID.ARENA_REPORT_FRAME, "ArenaReport")
		{
		}
		private ArenaReportNGUI Script
        {
            get { return FrameObj ? FrameObj.GetComponent<ArenaReportNGUI>() : null; }
        }
		
		public override void Init()
		{
            if (Script)
            {
                const int count = 10;
                for (int i = 0; i < count; i++)
                {
                    var itemObj = UFRuntime.Instantiate(Script.RankItemObj) as GameObject;
                    if (itemObj != null)
                    {
                        itemObj.name = i.ToString("D4");
                        itemObj.transform.parent = Script.ReportItemContainerGrid.transform;
                        itemObj.transform.localScale = Vector3.one;
                        itemObj.transform.localPosition = Vector3.down * (i * Script.ReportItemContainerGrid.cellHeight);

                        NGUITools.SetActive(itemObj, true);

                        mReportItemList.Add(itemObj.GetComponent<ReportItemNGUI>());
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
            
            if (Script)
            {
                _clickedReplay = false;
                BattleSceneMgr.LoadBattleMap(103, 1);
            }
		}
		
		public override void DeActive()
		{
            base.DeActive();

            if (Script && !_clickedReplay)
                BattleSceneMgr.ReleaseBattleMap();
		}

        public override void Refresh()
        {
            base.Refresh();

            if (Script)
            {
                var reports = App.Prop.PVPReports;
                var count = mReportItemList.Count;
                // Slot i shows reports[Count - 1 - i]. With 15 reports, the rows show indices 14
                // down to 5, and older reports are not listed.
                for (int i = 0; i < count; i++)
                {
                    mReportItemList[i].gameObject.SetActive(i < reports.Count);
                    if (i < reports.Count)
                        FillReportItem(mReportItemList[i], reports[reports.Count - i - 1]);
                }
            }
        }

        void FillReportItem(ReportItemNGUI item, BattleReportInfo report)
        {
            if (item == null || report == null)
                return;


            // The side the player was on decides which team counts as the enemy and how the result
            // is read.
            bool isLeft = App.Prop.Player.ArenaUID == report.leftTeam.uid;
            // The rank change is the rank gap. It is positive when the player is left and left
            // won, negative when the player is right and left won, and 0 otherwise. For example,
            // left rank 8, right rank 3, player on the left and winning gives 5, which shows the
            // up arrow and the number 5.
            int rank = isLeft ? 
                (report.isLeftWin ? Math.Abs(report.leftTeam.rank - report.rightTeam.rank) : 0) :
                (report.isLeftWin ? -Math.Abs(report.leftTeam.rank - report.rightTeam.rank) : 0);
            var enemy = isLeft ? report.rightTeam : report.leftTeam;

            item.LabLvLabel.text = enemy.level.ToString();
            item.LabNameLabel.text = enemy.name;
            item.LabTimeLabel.text = GetTime(report.sysTime);

            item.WinSprite.enabled = isLeft ? report.isLeftWin : !report.isLeftWin;
            item.LoseSprite.enabled = isLeft ? !report.isLeftWin : report.isLeftWin;
            item.UpSprite.enabled = rank > 0;
            item.DwonSprite.enabled = rank < 0;
            // No number is shown when the rank did not change.
            item.RankCounLabel.text = rank != 0 ? Math.Abs(rank).ToString() : string.Empty;

            UFResource.ReqTexture(
                ResPathManager.GetResPath(ResPathManager.TexturePath, enemy.icon + ".bundle"),
                (tex) =>
                {
                    var renderMat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                    renderMat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                    item.PlayerIconTexture.material = renderMat;
                }
            );

            item.BtnPlayListener.onClick = delegate(GameObject go)
            {
                // Marking the replay keeps the loaded battle map from being released when the
                // frame closes.
                _clickedReplay = true;
                App.UI.Active(FrameID.CONNECTING_FRAME);

                App.RPC.Remote.pvpReplay(report.uid);
                UFResource.ClearUnusedResourceObject();
            };
        }

        string GetTime(long millis)
        {
            // Elapsed time is reported in a single unit: whole days capped at 99, else whole
            // hours, else whole minutes. Each is followed by its TextConfig suffix.
            var diff = App.Clock.LocalUTCMillis - millis;

            //至少相差一天
            if (diff / 86400000L > 0)
            {
                diff /= 86400000L;
                // For example, 90,000,000 ms gives 1 day. Any span longer than 99 days shows 99.
                return Math.Min(99, diff) + TextConfig.dic[2603].value;
            }

            //至少相差一个小时
            diff %= 86400000L;
            if (diff / 3600000L > 0)
            {
                diff /= 3600000L;
                return diff + TextConfig.dic[2604].value;
            }

            diff %= 3600000L;
            // Under one hour, 150,000 ms gives 2 minutes, and anything under a minute gives 0.
            return (diff / 60000L) + TextConfig.dic[2605].value;
        }
	}
