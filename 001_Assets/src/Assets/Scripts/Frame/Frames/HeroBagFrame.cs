/*
 * Rebuilds the hero bag grid on every Refresh. Owned heroes (UID > 0) come first in App.Prop.Heros
 * order, then every configured hero not owned, sorted with callable heroes first and then by id.
 * Each entry is cloned from a hidden template and destroyed on the next Refresh or on close.
 * Clicking a callable hero sends heroUnlock and remembers its id; a later Refresh that finds that
 * hero owned shows it through HeroShowFrame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 英雄背包界面：已有的英雄(点击进入英雄详情)和未召唤的英雄(灵魂石足够时点击召唤)，英雄/道具/装备变化时刷新
/// </summary>
class HeroBagFrame : BaseFrame
{
    public HeroBagFrame() : base(FrameID.HERO_BAG_FRAME, "HeroBagFrame") { }

    private HeroBagFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HeroBagFrameNGUI>() : null; }
    }

    private List<GameObject> _heroObjs = new List<GameObject>();

    // 正在召唤的英雄，召唤成功后展示
    private int _callingHeroID = 0;

    public override void Init()
    {
        if (Script)
        {
            // The template icon is replaced once here, so every clone carries the replaced icon.
            Script.HeroTmpScript.IconScript = App.UI.ReplaceHeroIcon(Script.HeroTmpScript.IconScript);
            Script.HeroTmpScript.gameObject.SetActive(false);
        }
        base.Init();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ClearHeros();

            // 已有的英雄
            foreach (HeroProp hero in App.Prop.Heros)
            {
                if (hero.UID > 0)
                {
                    AddHero(hero, true);
                }
            }

            // 未召唤的英雄，可召唤的在前
            List<HeroProp> unCalled = new List<HeroProp>();
            foreach (HeroConfig conf in HeroConfig.arr)
            {
                HeroProp hero = App.Prop.GetHeroByID(conf.id);
                if (hero == null || hero.UID <= 0)
                {
                    // Configured heroes that are missing or have UID <= 0 are listed through
                    // GetUnCalledHero.
                    unCalled.Add(App.Prop.GetUnCalledHero(conf.id));
                }
            }
            unCalled.Sort(SortByCall);

            UIEventListener callListener = null;
            foreach (HeroProp hero in unCalled)
            {
                BagHeroScript script = AddHero(hero, false);
                // Only the first callable hero, which sorting puts first among the uncalled, is
                // handed to the tutorial.
                if (callListener == null && CanCall(hero))
                {
                    callListener = script.Listener;
                }
            }
            Script.HeroGridGrid.repositionNow = true;

            if (callListener != null)
            {
                tutorial.TutorialManager.Get().SendEvent(new tutorial.HeroCanCall(callListener));
            }

            // 召唤成功，展示新英雄
            HeroProp called = _callingHeroID > 0 ? App.Prop.GetHeroByID(_callingHeroID) : null;
            if (called != null && called.UID > 0)
            {
                // The id is cleared before the show, so later Refreshes do not show the hero
                // again.
                _callingHeroID = 0;
                App.Prop.RemoveAddNewHero(called.ID);
                HeroShowFrame.ShowHero(called, -1);
            }
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        ClearHeros();
    }

    private BagHeroScript AddHero(HeroProp hero, bool owned)
    {
        GameObject obj = UFRuntime.Instantiate(Script.HeroTmpScript.gameObject) as GameObject;
        obj.transform.parent = Script.HeroGridGrid.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.name = hero.ID.ToString();
        obj.SetActive(true);
        _heroObjs.Add(obj);

        BagHeroScript script = obj.GetComponent<BagHeroScript>();
        int subGrade = HeroProp.GetSubGrade(hero.Grade);
        // The name is prefixed with the grade color, and a positive sub-grade is appended, e.g. 2
        // gives "Name +2".
        script.NameLab.text = HeroProp.GetHeroColorByGrade(hero.Grade) + hero.Name + (subGrade > 0 ? " +" + subGrade : string.Empty);
        script.TypeIcon.spriteName = hero.PropType == (int)PropType.STRENGTH ? "wu" : "mo";
        UnitProp.RefreshUI(script.IconScript, hero, !owned);
        UnitProp.ShowLv(script.IconScript, owned);

        for (int i = 0; i < script.EquipObjs.Length; i++)
        {
            // Equip marks appear only for owned heroes, on slot i within the grade's equipIDs,
            // when the hero has that equipment.
            int equipID = owned && i < hero.GradeConf.equipIDs.Length ? hero.GradeConf.equipIDs[i] : 0;
            script.EquipObjs[i].SetActive(equipID > 0 && hero.EquipDic.ContainsKey(equipID));
        }

        // 灵魂石：未召唤的显示召唤所需，已有的显示升星所需
        int stoneID = owned ? hero.StarConf.upgradeItemID : hero.Conf.unlockItemID;
        int need = owned ? hero.StarConf.upgradeItemCount : hero.Conf.unlockItemCount;
        ItemProp stone = App.Prop.GetItemByID(stoneID);
        int count = stone != null ? stone.Count : 0;
        if (need > 0)
        {
            script.FlagLab.text = (count >= need ? "[00dc86]" : "[96afd2]") + count + "/" + need;
            // Bar width is 150 times the owned/needed ratio capped at 1: 30/80 gives 56.25, while
            // 100/80 gives 150 and green text.
            script.FlagBar.transform.localScale = new Vector3(150f * Mathf.Min(1f, (float)count / need), 14f, 1f);
        }
        else
        {
            // A need of zero shows Max with a full bar.
            script.FlagLab.text = "[ff6700]Max";
            script.FlagBar.transform.localScale = new Vector3(150f, 14f, 1f);
        }

        // Owned heroes show the dot for equip, grade-up or star-up hints; uncalled heroes show it
        // when they can be called.
        bool hint = owned
            ? App.HintManager.ContainsCanEquipHint(hero.ID) || App.HintManager.ContainsCanGradeUpHint(hero.ID) || App.HintManager.ContainsCanStarUpHint(hero.ID)
            : CanCall(hero);
        script.NotiPoint.gameObject.SetActive(hint);

        script.Listener.onClick = delegate(GameObject go)
        {
            // Owned heroes, and uncalled heroes without enough stones, open the info screen; only
            // a callable hero sends the unlock request.
            if (owned || !CanCall(hero))
            {
                HallFrame.ActiveFrame(new HeroInfoData(hero));
            }
            else
            {
                _callingHeroID = hero.ID;
                App.RPC.Remote.heroUnlock(hero.ID);
            }
        };
        return script;
    }

    private static bool CanCall(HeroProp hero)
    {
        ItemProp stone = App.Prop.GetItemByID(hero.Conf.unlockItemID);
        // A missing stone item counts as zero, so a hero can be called only when the stones held
        // reach unlockItemCount.
        return stone != null && stone.Count >= hero.Conf.unlockItemCount;
    }

    private static int SortByCall(HeroProp a, HeroProp b)
    {
        bool callA = CanCall(a);
        bool callB = CanCall(b);
        if (callA != callB)
        {
            // Callable heroes sort before the others; within each group, ids ascend.
            return callA ? -1 : 1;
        }
        return a.ID - b.ID;
    }

    private void ClearHeros()
    {
        for (int i = 0; i < _heroObjs.Count; i++)
        {
            UFRuntime.Destroy(_heroObjs[i]);
        }
        _heroObjs.Clear();
    }
}
