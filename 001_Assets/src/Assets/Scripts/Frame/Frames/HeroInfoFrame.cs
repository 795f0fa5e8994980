using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Runtime;

/// <summary>
/// 英雄详情界面(HeroInfoData)，装备/进阶/升星成功时播放属性加成和结果
/// </summary>
class HeroInfoFrame : BaseFrame
{
    // 卡牌边框，按英雄品阶
    public static string[] CARD_BORDS = new string[] {
        "card_white",
        "card_green", "card_green_1",
        "card_blue", "card_blue_1", "card_blue_2",
        "card_purple", "card_purple_1", "card_purple_2", "card_purple_3", "card_purple_4",
    };

    public HeroInfoFrame() : base(FrameID.HERO_INFO_FRAME, "HeroInfoFrame") { }

    private HeroInfoFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<HeroInfoFrameNGUI>() : null; }
    }

    private HeroInfoData UIData { get { return _uiData as HeroInfoData; } }

    private List<UILabel> _attrAddLabs = new List<UILabel>();

    public override void Init()
    {
        if (Script)
        {
            Script.StarUpHeroLScript = App.UI.ReplaceHeroIcon(Script.StarUpHeroLScript);
            Script.StarUpHeroRScript = App.UI.ReplaceHeroIcon(Script.StarUpHeroRScript);
            Script.GradeUpHeroLScript = App.UI.ReplaceHeroIcon(Script.GradeUpHeroLScript);
            Script.GradeUpHeroRScript = App.UI.ReplaceHeroIcon(Script.GradeUpHeroRScript);
            Script.HeroAttrAddLabel.gameObject.SetActive(false);
            Script.StarUpObj.SetActive(false);
            Script.GradeUpObj.SetActive(false);

            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                HallFrame.ClickBack();
            };
            Script.BtnStarUpCloseListener.onClick = delegate(GameObject go)
            {
                Script.StarUpObj.SetActive(false);
            };
            Script.BtnGradeUpCloseListener.onClick = delegate(GameObject go)
            {
                Script.GradeUpObj.SetActive(false);
            };
        }
        base.Init();
    }

    public override void DeActive()
    {
        base.DeActive();
        if (Script)
        {
            ClearAddAttrs();
        }
    }

    /// <summary>
    /// 属性变化飘字
    /// </summary>
    public void PlayAttrAdd(Dictionary<UnitProp.PropDef, double> attrs)
    {
        if (Script && attrs.Count > 0)
        {
            foreach (var item in attrs)
            {
                GameObject go = UFRuntime.Instantiate(Script.HeroAttrAddLabel.gameObject) as GameObject;
                go.transform.parent = Script.HeroPosObj.transform;
                go.transform.localScale = new Vector3(32f, 32f, 1f);
                go.transform.localPosition = new Vector3(-50f, 0, -2);
                UILabel lab = go.GetComponent<UILabel>();

                lab.text = (item.Value > 0 ? "[00ff00]" : "[ff0000]") +
                    PropTypes.dic[(int)item.Key].desc + (item.Value > 0 ? " +" : " ") + item.Value.ToString("f0");
                _attrAddLabs.Add(lab);
            }

            if (_attrAddLabs.Count > 0)
            {
                Script.HeroPosCam.enabled = true;
                PlayAttrs(0);
            }
        }
    }

    private void PlayAttrs(int idx)
    {
        if (_attrAddLabs.Count > idx)
        {
            _attrAddLabs[idx].gameObject.SetActive(true);
            TweenPosition.Begin(_attrAddLabs[idx].gameObject, 0.5f, new Vector3(-50f, 40.0f, -2)).onFinished = (tween) =>
            {
                TweenAlpha.Begin(_attrAddLabs[idx].gameObject, 0.2f, 0);
                PlayAttrs(idx + 1);
            };
        }
        else
        {
            ClearAddAttrs();
        }
    }

    private void ClearAddAttrs()
    {
        for (int i = 0; i < _attrAddLabs.Count; i++)
        {
            Object.Destroy(_attrAddLabs[i].gameObject);
        }
        _attrAddLabs.Clear();
        Script.HeroPosCam.enabled = false;
    }

    /// <summary>
    /// 英雄形象播放胜利动作(形象的显示属于英雄详情的实现)
    /// </summary>
    public void PlayWinAnim()
    {
    }

    /// <summary>
    /// 进阶结果：左边进阶前，右边进阶后
    /// </summary>
    public void ShowGradeUp(HeroProp oldHero, HeroProp newHero, BonusWrap bonus)
    {
        if (Script)
        {
            Script.GradeUpObj.SetActive(true);
            UnitProp.RefreshUI(Script.GradeUpHeroLScript, oldHero);
            UnitProp.RefreshUI(Script.GradeUpHeroRScript, newHero);
        }
    }

    /// <summary>
    /// 升星结果：左边升星前，右边升星后
    /// </summary>
    public void ShowStarUp(HeroProp oldHero, HeroProp newHero)
    {
        if (Script)
        {
            Script.StarUpObj.SetActive(true);
            UnitProp.RefreshUI(Script.StarUpHeroLScript, oldHero);
            UnitProp.RefreshUI(Script.StarUpHeroRScript, newHero);
        }
    }
}
