/*
 * Popup for a camp stage, shown in one of two modes chosen by the ActiveFrame overload. The open
 * mode shows the team name, level, hero icons and player icon, and its play button opens the team
 * frame for this camp. The unopened mode, set by the box-index overload, shows only a gold amount.
 * Refresh picks the mode from _isopen and shows one of the two roots. Unlike the buy dialog,
 * ActiveFrame activates the frame even when the lookup fails.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

class CampHintFrame : BaseFrame
{
    private CampTeamProp _campTeamProp;
    private int _campBoxIndex;
    
	public CampHintFrame() : base( FrameID.CAMP_HINT_FRAME, "CampHintFrame") { }

	private CampHintFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<CampHintFrameNGUI>() : null; } }

    /// <summary>
    /// Hero icon objects made by the last RefreshOpen; they are destroyed at the start of the next
    /// one.
    /// </summary>
    List<GameObject> goList = new List<GameObject>();
    
    bool _isopen = true;

	public override void Init()
	{
		if (Script)
		{
            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
            Script.BtnPlayListener.onClick = delegate(GameObject go)
            {
                TeamFrame.ActiveFrameByCamp(_campTeamProp.ID);
            };
            Script.MaskListener.onClick = delegate (GameObject go)
            {
                App.UI.DeActive(ID);
            };
		    // Registers the play button with the tutorial manager under the key "camp_hint_play".
		    tutorial.Singleton<tutorial.TutorialManager>.Get().RegistUIButton(Script.BtnPlayListener,
		        "camp_hint_play");
        }	

		base.Init();
	}

	public override void Refresh()
	{
		base.Refresh();
        if (_isopen)
        {
            RefreshOpen();
        }
        else
        {
            RefreshUpOpen();
        }
        // Script is used here with no null check, so Refresh needs the frame object to exist.
        NGUITools.SetActive(Script.OpenObj, _isopen);
        NGUITools.SetActive(Script.UnOpenObj, !_isopen);    
	}

	public override void Active()
	{
		base.Active();
        ScaleObj(Script ? Script.gameObject : null, true, delegate(GameObject go)
        {
            this._disableViewports = true;
        });
	}

	public override void DeActive()
	{
        ScaleObj(Script ? Script.gameObject : null, false, delegate(GameObject go)
		{
			base.DeActive();
		});
	}
	
	public static void ActiveFrame(CampTeamProp campTeamProp) 
	{
		CampHintFrame frame = App.UI.GetFrame( FrameID.CAMP_HINT_FRAME ) as CampHintFrame;

		if( frame != null )
		{
			frame._campTeamProp = campTeamProp;
            frame._isopen = true;
		}
        App.UI.Active(FrameID.CAMP_HINT_FRAME);
	}

    public static void ActiveFrame(int campBoxIndex, CampTeamProp campTeamProp)
    {
        CampHintFrame frame = App.UI.GetFrame(FrameID.CAMP_HINT_FRAME) as CampHintFrame;

        if (frame != null)
        {
            frame._isopen = false;
            frame._campTeamProp = campTeamProp;
            frame._campBoxIndex = campBoxIndex;
        }
        App.UI.Active(FrameID.CAMP_HINT_FRAME);
    }

    void RefreshOpen()
    {
        if (Script!=null && _campTeamProp != null)
        {
            // The name is followed by the ID over a fixed 15, e.g. "Name(3/15)".
            Script.LabNameLabel.text = _campTeamProp.Name+"("+_campTeamProp.ID+"/15)";
            Script.PlayerLevelLabel.text = _campTeamProp.TeamLv.ToString();

            // Icons from the previous refresh are destroyed first so heroes are not listed twice.
            foreach (GameObject go in goList)
            {
                NGUITools.Destroy(go);
            }
            goList.Clear();
            for (int i = 0; i < _campTeamProp.Heros.Count; ++i)
            {
                // One icon is created per hero, in the team's order, inside the hero grid's layer.
                GameObject newitem = App.UI.InsHeroIconTmp(Script.HerosGrid.transform, Script.HerosGrid.gameObject.layer);
                NGUITools.SetActive(newitem, true);
                HeroIconScript script = newitem.GetComponent<HeroIconScript>();
                UnitProp.RefresUIWithHp(script, _campTeamProp.Heros[i]);
                UnitProp.ShowEpBar(script, false);
                goList.Add(newitem);
            }

            // 图像
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, _campTeamProp.Icon + ".bundle"), 
                delegate(Texture tex)
                {
                    Material mat = UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"));
                    mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                    Script.PlayerIconTexture.material = mat;
            });
			
			// Asks the grid to lay out the new icons again.
			Script.HerosGrid.repositionNow = true;
            // The play button is hidden once the camp is cleared.
            NGUITools.SetActive(Script.BtnPlayListener.gameObject, !_campTeamProp.Cleared );
        }
    }

    void RefreshUpOpen()
    {
        // Reads the first award count as the gold amount, so it needs _campTeamProp set and
        // AwardCounts non-empty.
        int goldCount = _campTeamProp.AwardCounts[0];
        Script.GoldLabel.text = goldCount.ToString();
    }
}
