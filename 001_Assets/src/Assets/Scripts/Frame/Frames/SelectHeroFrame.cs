/*
 * Lists every hero in App.Prop.Heros as an icon and hands the clicked one to the callback given to
 * ActiveFrame. Icons are destroyed and rebuilt on each Refresh and destroyed again on DeActive, so
 * none survive between openings. Clicking the mask closes the frame without calling back, and a
 * hero click does not close it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 选择英雄界面：列出已有英雄，点击后回调(由调用方关闭界面)
/// </summary>
class SelectHeroFrame : BaseFrame
{
    public delegate void SelectUnitCallBack(UnitProp unit);

    public SelectHeroFrame() : base(FrameID.SELECT_HERO_FRAME, "SelectHeroFrame") { }

    private SelectHeroFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SelectHeroFrameNGUI>() : null; }
    }

    /// <summary>
    /// The callback is kept after closing and replaced by the next ActiveFrame. A null callback
    /// makes clicks do nothing.
    /// </summary>
    private SelectUnitCallBack _onSelect;
    private List<GameObject> _heroObjs = new List<GameObject>();

    public override void Init()
    {
        if (Script)
        {
            Script.MaskObjListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ClearHeros();
            Script.TitleLabLabel.text = TextConfig.dic[11026].value;
            foreach (HeroProp hero in App.Prop.Heros)
            {
                GameObject obj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer);
                obj.name = hero.ID.ToString();
                HeroIconScript icon = obj.GetComponent<HeroIconScript>();
                UnitProp.RefreshUI(icon, hero);
                // Each handler captures its own hero, so a click reports that icon's hero.
                HeroProp selected = hero;
                icon.Listener.onClick = delegate(GameObject go)
                {
                    if (_onSelect != null)
                    {
                        _onSelect(selected);
                    }
                };
                _heroObjs.Add(obj);
            }
            Script.HeroGridGrid.repositionNow = true;
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        ClearHeros();
    }

    private void ClearHeros()
    {
        // Destroys every tracked icon and empties the list, so the next Refresh starts from none.
        for (int i = 0; i < _heroObjs.Count; i++)
        {
            UFRuntime.Destroy(_heroObjs[i]);
        }
        _heroObjs.Clear();
    }

    public static void ActiveFrame(SelectUnitCallBack onSelect)
    {
        SelectHeroFrame frame = App.UI.GetFrame(FrameID.SELECT_HERO_FRAME) as SelectHeroFrame;
        if (frame != null)
        {
            frame._onSelect = onSelect;
        }
        App.UI.Active(FrameID.SELECT_HERO_FRAME);
    }
}
