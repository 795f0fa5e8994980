/*
 * Pop-up that reports an arena rank gain together with its reward. RefreshData stores the old
 * rank, new rank and bonus on the registered frame and marks it ready. TryActive opens the frame
 * only when such data is waiting, and clears the mark, so each RefreshData leads to at most one
 * display. Opening and closing use the scale animation.
 */
using UnityEngine;

/// <summary>
/// 竞技场前十提升
/// </summary>
	class ArenaTopup : BaseFrame
	{
        /// <summary>
        /// True from a RefreshData call until the next TryActive shows the frame.
        /// </summary>
        bool _isRefreshed;
        int _oldRank;
        int _newRank;
        int _bonus;
        public ArenaTopup() : base(FrameID.ARENA_TOPUP, "ArenaTopup")
		{
		}

        private ArenaTopupNGUI Script
        {
            get { return FrameObj ? FrameObj.GetComponent<ArenaTopupNGUI>() : null; }
        }
		
		public override void Init()
		{
            base.Init();
            if (Script)
            {
                Script.BtnCloseListener.onClick = delegate(GameObject go)
                {
                    App.UI.DeActive(ID);
                };
            }
		}

        public override void Refresh()
        {
            base.Refresh();
            if (Script)
            {
                Script.BonusCountLabel.text = _bonus.ToString();
                Script.RankOldLabel.text = _oldRank.ToString();
                Script.RankNowLabel.text = _newRank.ToString();
                // Shows how many places were climbed; for example, old rank 15 and new rank 8 give
                // 7.
                Script.TopUpLabel.text = "（     " + (_oldRank-_newRank)+ "）";
            }
        }

        public override void Active()
        {
            base.Active();

            ScaleObj(Script ? Script.TopUpLabel.transform.parent.gameObject : null, true, null);
        }
        public override void DeActive()
        {
            ScaleObj(Script ? Script.TopUpLabel.transform.parent.gameObject : null, false, delegate(GameObject go)
            {
                // Deactivation waits for the scale-out animation to finish.
                base.DeActive();
            });
        }

        public static void RefreshData(int oldRank, int newRank, int bonus)
        {
            var tar = App.UI.GetFrame(FrameID.ARENA_TOPUP) as ArenaTopup;
            if (tar != null)
            {
                tar._bonus = bonus;
                tar._newRank = newRank;
                tar._oldRank = oldRank;
                tar._isRefreshed = true;
            }
        }
        public static void TryActive()
        {
            var tar = App.UI.GetFrame(FrameID.ARENA_TOPUP) as ArenaTopup;
            if (tar != null)
            {
                if (!tar._isRefreshed)
                    return;
                tar._isRefreshed = false;
                App.UI.Active(FrameID.ARENA_TOPUP);
            }
        }
	}
