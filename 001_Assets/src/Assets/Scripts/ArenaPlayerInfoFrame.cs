/*
 * Shows one arena player's details: name, level, rank, win count, one icon per hero slot, the
 * heroes' summed combat power and a portrait. The static ActiveFrame stores the ArenaWrap on the
 * registered frame instance and then asks the UI manager to activate it. Refresh reads that stored
 * wrap, so the wrap must be set before the frame refreshes. Opening and closing both run a scale
 * animation on the panel's parent object, and the real deactivation waits until the closing
 * animation ends.
 */
using UnityEngine;

using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// 玩家信息界面,展示玩家具体信
/// </summary>
	class ArenaPlayerInfoFrame : BaseFrame
    {
        /// <summary>
        /// Player data read by Refresh; it is set only through ActiveFrame, and while it is null
        /// Refresh leaves the labels untouched.
        /// </summary>
        ArenaWrap _arenaWrap;
		public ArenaPlayerInfoFrame() : base(FrameID.ARENA_PLAYERINFO_FRAME, "ArenaPlayerInfoFrame")
		{
		}
        private static ArenaPlayerInfoFrame mInstance = null;

        private ArenaPlayerInfoFrameNGUI Script
        {
            // Looked up again on every access, and null while the frame object does not exist.
            get { return FrameObj ? FrameObj.GetComponent<ArenaPlayerInfoFrameNGUI>() : null; }
        }
		
		public override void Init()
		{
            base.Init();

            // Tapping the click panel asks the UI manager to close this frame.
            Script.ClickPanListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
		}
        public override void Refresh()
        {
            base.Refresh();
            if (Script == null || _arenaWrap == null)
                return;

            Script.LabNameLabel.text = _arenaWrap.name;
            Script.LabLvLabel.text = _arenaWrap.level.ToString();
            Script.RankNumLabel.text = _arenaWrap.rank.ToString();
            Script.WinCountLabel.text = _arenaWrap.win.ToString();
            int i = 0;//index

            //init hero icons
            int combatSum = 0;
            // Slots are matched to heroes by position, and i counts only children that carry a
            // HeroIconScript. With 3 heroes and 5 such slots, the first 3 are filled and the last
            // 2 hidden. Heroes beyond the slot count are not shown.
            foreach (Transform child in Script.HeroGridGrid.gameObject.transform)
            {
                HeroIconScript script = child.gameObject.GetComponent<HeroIconScript>();
                if (script == null)
                    continue;

                if (i < _arenaWrap.heros.Length)
                {
                    NGUITools.SetActive(script.gameObject, true);

                    HeroProp hero = new HeroProp();
                    hero.ParseWrap(_arenaWrap.heros[i]);

                    UnitProp.RefreshUI(script, hero);
                    UnitProp.SetLv(script, _arenaWrap.level, hero.Level);
                    // Only heroes that are displayed add to the combat total.
                    combatSum += hero.Combat;
                }
                else
                {
                    NGUITools.SetActive(script.gameObject, false);
                }

                i++;
            }

            Script.ComBatCountLabel.text = combatSum.ToString();

            if (!string.IsNullOrEmpty(_arenaWrap.icon))
            {
                // The texture loads asynchronously, so the callback checks again that the portrait
                // widget still exists before using it.
                UFResource.ReqTexture(
                    ResPathManager.GetResPath(ResPathManager.TexturePath, _arenaWrap.icon + ".bundle"),
                    (tex) =>
                    {
                        if (Script.PlayerIconTexture)
                        {
                            var renderMat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                            // The mask texture is taken from the shared hero icon template, so the
                            // portrait is masked like the hero icons.
                            renderMat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                            Script.PlayerIconTexture.material = renderMat;
                        }
                    }
                );
            }
        }
        public override void Active()
        {
            base.Active();

            ScaleObj(Script ? Script.ClickPanListener.transform.parent.gameObject : null, true, null);
        }
        public override void DeActive()
        {
            // base.DeActive runs only in the scale-out callback, after the closing animation has
            // finished.
            ScaleObj(Script ? Script.ClickPanListener.transform.parent.gameObject : null, false, delegate(GameObject go)
            {
                base.DeActive();
            });
        }

        public static void ActiveFrame(ArenaWrap wrap)
        {
            var tar = App.UI.GetFrame(FrameID.ARENA_PLAYERINFO_FRAME) as ArenaPlayerInfoFrame;
            if (tar != null)
                tar._arenaWrap = wrap;

            App.UI.Active(FrameID.ARENA_PLAYERINFO_FRAME);
        }
	}
