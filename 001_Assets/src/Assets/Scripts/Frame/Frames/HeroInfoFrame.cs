/*
 * Shows one hero's details from HeroInfoData and sends grade-up, star-up, skill-up and skill-point
 * purchase requests over RPC after checking their costs locally. Refresh rebuilds every panel from
 * the Hero property. That property swaps an unowned hero for the owned copy once one exists, so
 * most views key off Locked, which is true when there is no hero or its UID is not above zero. The
 * 3D figure is kept in _figure, rebuilt only when the hero ID or skin index changes, and released
 * on DeActive. The public ShowGradeUp, ShowStarUp and PlayAttrAdd methods show result panels and
 * floating attribute labels. The floating labels play one after another and are destroyed at the
 * end, and HeroPosCam is on only while they run.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// 英雄详情界面(HeroInfoData)：属性、技能升级(消耗技能点和金币，可购买技能点)、进阶(穿齐6件装备)、升星(灵魂石)、装备栏；
/// 未召唤的英雄显示锁定。装备/进阶/升星成功时播放属性加成和结果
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

    // 属性页显示的属性
    private static UnitProp.PropDef[] SHOW_PROPS = new UnitProp.PropDef[] {
        UnitProp.PropDef.HP_MAX, UnitProp.PropDef.ATK_PHY, UnitProp.PropDef.ATK_MAG,
        UnitProp.PropDef.DEF_PHY, UnitProp.PropDef.DEF_MAG, UnitProp.PropDef.CRT_PHY, UnitProp.PropDef.CRT_MAG,
        UnitProp.PropDef.HP_RES, UnitProp.PropDef.EP_RES, UnitProp.PropDef.DOG,
        UnitProp.PropDef.NEG_PHY, UnitProp.PropDef.NEG_MAG, UnitProp.PropDef.VAM,
    };

    public HeroInfoFrame() : base(FrameID.HERO_INFO_FRAME, "HeroInfoFrame") { }

    private HeroInfoFrameNGUI Script
    {
        // Null until the frame object exists, which is why Init, Active, DeActive, Refresh and
        // Update check Script before touching widgets.
        get { return FrameObj ? FrameObj.GetComponent<HeroInfoFrameNGUI>() : null; }
    }

    private HeroInfoData UIData { get { return _uiData as HeroInfoData; } }

    /// <summary>
    /// Floating attribute labels queued by PlayAttrAdd; PlayAttrs reveals them by index and
    /// ClearAddAttrs destroys them all and empties the list.
    /// </summary>
    private List<UILabel> _attrAddLabs = new List<UILabel>();
    /// <summary>
    /// Together with _figureHeroID and _figureSkinIdx, which record the hero and skin it was built
    /// for, lets RefreshFigure skip a rebuild when neither changed.
    /// </summary>
    private UnitFigure _figure;
    private int _figureHeroID;
    private int _figureSkinIdx;
    /// <summary>
    /// Seconds accumulated by Update toward the next once-a-second RefreshSP.
    /// </summary>
    private float _spTime;

    private HeroProp Hero
    {
        get
        {
            if (UIData == null)
            {
                return null;
            }
            // 召唤后换成已有的英雄
            if (UIData.Hero != null && UIData.Hero.UID <= 0)
            {
                // An unowned hero (UID not above zero) is looked up among owned heroes by ID on
                // every read; once a copy with a positive UID exists it replaces UIData.Hero, so
                // after summoning the same frame shows the owned hero without being reopened.
                HeroProp owned = App.Prop.GetHeroByID(UIData.Hero.ID);
                if (owned != null && owned.UID > 0)
                {
                    UIData.Hero = owned;
                }
            }
            return UIData.Hero;
        }
    }

    /// <summary>
    /// Read through Hero, so it turns false as soon as the getter swaps in an owned copy.
    /// </summary>
    private bool Locked { get { return Hero == null || Hero.UID <= 0; } }

    public override void Init()
    {
        if (Script)
        {
            // The objects returned by ReplaceHeroIcon are stored back, so the later RefreshUI
            // calls in ShowGradeUp and ShowStarUp draw into the replacements.
            Script.StarUpHeroLScript = App.UI.ReplaceHeroIcon(Script.StarUpHeroLScript);
            Script.StarUpHeroRScript = App.UI.ReplaceHeroIcon(Script.StarUpHeroRScript);
            Script.GradeUpHeroLScript = App.UI.ReplaceHeroIcon(Script.GradeUpHeroLScript);
            Script.GradeUpHeroRScript = App.UI.ReplaceHeroIcon(Script.GradeUpHeroRScript);
            // The attribute label is only a template cloned by PlayAttrAdd, and both result panels
            // start hidden until ShowStarUp or ShowGradeUp opens them.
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

            // 属性、技能、卡牌三页
            Script.CBPropCheckbox.onStateChange = delegate(bool state) { Script.InfoObj.SetActive(state); };
            Script.CBSkillCheckbox.onStateChange = delegate(bool state) { Script.SkillObj.SetActive(state); };
            Script.CBCardCheckbox.onStateChange = delegate(bool state) { Script.CardObj.SetActive(state); };

            Script.btn_nextListener.onClick = delegate(GameObject go) { ShowOther(1); };
            Script.btn_preListener.onClick = delegate(GameObject go) { ShowOther(-1); };
            Script.HeroAnimListener.onClick = delegate(GameObject go) { PlayWinAnim(); };

            Script.BtnGradeUPListener.onClick = delegate(GameObject go) { GradeUp(); };
            Script.BtnStarUPListener.onClick = delegate(GameObject go) { StarUp(); };
            Script.BtnAddFlagListener.onClick = delegate(GameObject go)
            {
                HallFrame.ActiveFrame(new HeroHintData(StoneItem, StoneNeed, Hero.Name), false);
            };
            Script.BtnBuySPListener.onClick = delegate(GameObject go) { BuySP(); };
            Script.BtnSkin0Listener.onClick = delegate(GameObject go)
            {
                // Skins can only be chosen for an owned hero.
                if (!Locked)
                {
                    SkinSysFrame.ActiveFrame(Hero);
                }
            };
        }
        base.Init();
    }

    public override void Active()
    {
        base.Active();
        if (Script)
        {
            // HeroPosCam is turned on only while floating attribute labels play, so each
            // activation starts with it off.
            Script.HeroPosCam.enabled = false;
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        if (Script)
        {
            // Leftover floating labels and result panels are discarded so they do not reappear
            // when the frame is shown again; the figure is released even without Script.
            ClearAddAttrs();
            Script.StarUpObj.SetActive(false);
            Script.GradeUpObj.SetActive(false);
        }
        ClearFigure();
    }

    public override void Refresh()
    {
        base.Refresh();
        HeroProp hero = Hero;
        if (Script == null || hero == null)
        {
            return;
        }

        // The sub-grade is appended to the name, e.g. a sub-grade of 2 gives "Name +2" and 0 adds
        // nothing; the name colour also comes from the grade.
        int subGrade = HeroProp.GetSubGrade(hero.Grade);
        Script.NameLabel.text = HeroProp.GetHeroColorByGrade(hero.Grade) + hero.Name + (subGrade > 0 ? " +" + subGrade : string.Empty);
        Script.TypeIconSprite.spriteName = hero.PropType == (int)PropType.STRENGTH ? "tuqian_wu" : "tuqian_mo";
        Script.GradeBGSprite.spriteName = "hero_" + HeroProp.GetHeroColorStringByGrade(hero.Grade);
        // The displayed level adds HeroSkinMaxLevel; the same sum is the level limit for equips in
        // RefreshEquips and for skill levels in SkillUp.
        Script.LevelLabel.text = "Lv." + (hero.Level + hero.HeroSkinMaxLevel);
        // Shows "Max" when there is no next-level threshold (ExpNextLv not above zero) or the hero
        // has reached the player's HeroMaxLv.
        Script.ExpLabel.text = hero.ExpNextLv > 0 && hero.Level < App.Prop.Player.HeroMaxLv ? hero.ExpCurLv + "/" + hero.ExpNextLv : "Max";
        Script.CombatLabel.text = hero.Combat.ToString();
        // Star checkboxes fill from the left: with Star 3, indexes 0 to 2 are checked.
        for (int i = 0; i < Script.HeroStarsCheckbox.Length; i++)
        {
            Script.HeroStarsCheckbox[i].isChecked = i < hero.Star;
        }

        Script.heroLockedSprite.gameObject.SetActive(Locked);
        Script.maskObj.SetActive(Locked);
        // Grade-up is offered while Grade is below the number of configured grade IDs; star-up
        // while the star config still asks for stones.
        Script.BtnGradeUPListener.gameObject.SetActive(!Locked && hero.Grade < hero.Conf.gradeIDs.Length);
        Script.BtnStarUPListener.gameObject.SetActive(!Locked && StoneNeed > 0);
        Script.GradeUpHintObj.SetActive(!Locked && App.HintManager.ContainsCanGradeUpHint(hero.ID));
        Script.StarUpHintObj.SetActive(!Locked && App.HintManager.ContainsCanStarUpHint(hero.ID));
        Script.BtnSkin0Listener.gameObject.SetActive(!Locked);
        Script.skinBarLabLabel.text = "+" + hero.HeroSkinMaxLevel;

        // The section refreshes below use Hero and Script without their own null checks, relying
        // on the early return above.
        RefreshFlag();
        RefreshProps();
        RefreshSkills();
        RefreshSP();
        RefreshEquips();
        RefreshCard();
        RefreshFigure();

        // Tutorial events fire only for owned heroes with a pending grade-up or star-up hint,
        // handing over the button to point at.
        if (!Locked)
        {
            if (App.HintManager.ContainsCanGradeUpHint(hero.ID))
            {
                tutorial.TutorialManager.Get().SendEvent(new tutorial.HeroCanGradeUP(Script.BtnGradeUPListener));
            }
            if (App.HintManager.ContainsCanStarUpHint(hero.ID))
            {
                tutorial.TutorialManager.Get().SendEvent(new tutorial.HeroCanStarUP(Script.BtnStarUPListener));
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (Script && Hero != null && !Locked)
        {
            _spTime += Time.deltaTime;
            if (_spTime >= 1f)
            {
                // The timer resets to zero rather than subtracting a second, so each frame's
                // remainder is dropped; it only redraws the skill-point countdown about once per
                // second.
                _spTime = 0f;
                RefreshSP();
            }
        }
    }

    // 灵魂石：未召唤的为召唤所需，已有的为升星所需
    private ItemProp StoneItem
    {
        get
        {
            int id = Locked ? Hero.Conf.unlockItemID : Hero.StarConf.upgradeItemID;
            ItemProp item = App.Prop.GetItemByID(id);
            // A zero-count placeholder stands in when the item is not in the bag, so Count can
            // always be read and HeroHintData still gets an item.
            return item != null ? item : new ItemProp(id, 0);
        }
    }

    private int StoneNeed
    {
        // Zero or less means no further star is available; Refresh then hides the star button and
        // RefreshFlag shows Max.
        get { return Locked ? Hero.Conf.unlockItemCount : Hero.StarConf.upgradeItemCount; }
    }

    private void RefreshFlag()
    {
        int count = StoneItem.Count;
        int need = StoneNeed;
        if (need > 0)
        {
            // Green when enough stones are held. The bar is 220 wide when full: 15 of 20 stones
            // gives 220 × 0.75 = 165, and holding more than needed stays at 220.
            Script.FlagLabLabel.text = (count >= need ? "[00dc86]" : "[96afd2]") + count + "/" + need;
            Script.FlagBarFGSprite.transform.localScale = new Vector3(220f * Mathf.Min(1f, (float)count / need), 20f, 1f);
        }
        else
        {
            Script.FlagLabLabel.text = "[ff6700]Max";
            Script.FlagBarFGSprite.transform.localScale = new Vector3(220f, 20f, 1f);
        }
    }

    private void RefreshProps()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UnitProp.PropDef pt in SHOW_PROPS)
        {
            double value = Hero.GetProp(pt);
            // Props flagged by UnitProp.ShowDecimal show one decimal, the rest are rounded to
            // whole numbers.
            sb.AppendLine("[96afd2]" + PropTypes.dic[(int)pt].desc + " [19f5ff]" + value.ToString(UnitProp.ShowDecimal(pt) ? "F1" : "F0"));
        }
        Script.HeroPropLabel.text = sb.ToString();
        // The description stores line breaks as a literal backslash-n, converted here to real
        // newlines.
        Script.HeroInfoLabel.text = "[96afd2]" + Hero.Desc.Replace("\\n", "\n");
    }

    // 技能：主技能和其他技能
    private List<int> SkillIDs
    {
        get
        {
            List<int> ids = new List<int>();
            // The main skill comes first so skill slot 0 shows it, followed by the other skills in
            // their stored order.
            ids.Add(Hero.MainSkill);
            ids.AddRange(Hero.OtherSkill);
            return ids;
        }
    }

    private void RefreshSkills()
    {
        List<int> ids = SkillIDs;
        for (int i = 0; i < Script.SkillsScript.Length; i++)
        {
            HeroSkillScript skill = Script.SkillsScript[i];
            // Slots past the skill list or holding an unknown skill ID are hidden.
            bool show = i < ids.Count && SkillConfig.dic.ContainsKey(ids[i]);
            skill.gameObject.SetActive(show);
            if (!show)
            {
                continue;
            }

            SkillConfig conf = SkillConfig.dic[ids[i]];
            int lv = Hero.GetSkillLv(conf.id);
            bool learnt = !Locked && lv > 0;
            // Upgradable only when learnt, not flagged noUpgrade, and SkillUpCostConfig has an
            // entry for the current level; that entry's cost is the price shown and checked in
            // SkillUp.
            bool canUp = learnt && !conf.noUpgrade && SkillUpCostConfig.dic.ContainsKey(lv);

            skill.Name.text = (learnt ? "[f0dcbe]" : "[969696]") + conf.name + (learnt ? " Lv." + lv : string.Empty);
            if (Locked)
            {
                skill.State.text = string.Empty;
            }
            else if (!learnt)
            {
                // Unlearnt skills on an owned hero show the grade that unlocks them, formatted
                // into text 11007.
                skill.State.text = "[ff4605]" + string.Format(TextConfig.dic[11007].value, Hero.GetSkillReqGrade(conf.id));
            }
            else if (conf.noUpgrade)
            {
                skill.State.text = "[96afd2]" + TextConfig.dic[11008].value;
            }
            else
            {
                skill.State.text = string.Empty;
            }
            skill.CoinLab.gameObject.SetActive(canUp);
            skill.CoinSpr.gameObject.SetActive(canUp);
            skill.BtnAdd.gameObject.SetActive(canUp);
            if (canUp)
            {
                skill.CoinLab.text = "[19f5ff]" + SkillUpCostConfig.dic[lv].cost;
            }

            // Copied into a per-iteration local so each button's closure upgrades its own skill.
            int skillID = conf.id;
            skill.BtnAdd.onClick = delegate(GameObject go) { SkillUp(skillID); };

            // The texture loads asynchronously; the Icon check covers a slot destroyed before the
            // callback, and unlearnt skills get the grayed shader.
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"), delegate(Texture tex)
            {
                if (skill.Icon)
                {
                    skill.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find(learnt ? "Unlit/Transparent Colored" : "Custom/GrayedMask"));
                }
            });
        }
    }

    private void RefreshSP()
    {
        PlayerProp player = App.Prop.Player;
        int sp = player.SP;
        // For an owned hero exactly one of the buy and no-buy panels is visible; both are hidden
        // when locked.
        Script.BuyObj.SetActive(!Locked && sp <= 0);
        Script.UnBuyObj.SetActive(!Locked && sp > 0);
        Script.SPRemainLabel.text = string.Format(TextConfig.dic[11009].value, sp, player.MaxSP);
        int sec = player.RemainSPSec;
        // Remaining seconds are split into minutes and seconds, e.g. 125 gives 2 and 5.
        Script.SPCDLabel.text = string.Format(TextConfig.dic[11010].value, sec / 60, sec % 60);
    }

    private void RefreshEquips()
    {
        // Slots follow the equip list of the hero's current grade, the same list GradeUp requires
        // to be fully worn.
        int[] equipIDs = Hero.GradeConf.equipIDs;
        UIEventListener canEquip = null;
        for (int i = 0; i < Script.EquipsScript.Length; i++)
        {
            HeroEquipScript slot = Script.EquipsScript[i];
            bool show = i < equipIDs.Length && ItemConfig.dic.ContainsKey(equipIDs[i]);
            slot.gameObject.SetActive(show);
            if (!show)
            {
                continue;
            }

            int equipID = equipIDs[i];
            ItemConfig conf = ItemConfig.dic[equipID];
            bool worn = Hero.EquipDic.ContainsKey(equipID);
            ItemProp item = App.Prop.GetItemByID(equipID);
            bool inBag = item != null && item.Count > 0;
            // The required level is compared with level plus skin bonus, matching the level shown
            // in Refresh.
            bool lvOK = EquipConfig.dic[equipID].lvRequred <= Hero.Level + Hero.HeroSkinMaxLevel;

            slot.Icon.gameObject.SetActive(worn);
            // The border is picked by item grade minus one, clamped to index 0.
            slot.Bord.spriteName = ItemProp.BORDS_NOR[System.Math.Max(0, conf.grade - 1)];
            // The plus marker means the item can be worn now: owned hero, slot empty, item in the
            // bag and level met.
            slot.Add.gameObject.SetActive(!Locked && !worn && inBag && lvOK);
            // The state marker covers the other cases: the item is in the bag but the level is too
            // low, or it is not in the bag but an entry exists that reports CanMix.
            slot.State.gameObject.SetActive(!Locked && !worn && (inBag ? !lvOK : item != null && item.CanMix()));
            int equipLv = Hero.GetEquipLv(equipID);
            for (int j = 0; j < slot.Stars.Length; j++)
            {
                slot.Stars[j].gameObject.SetActive(j < equipLv);
            }
            if (worn && !string.IsNullOrEmpty(conf.icon))
            {
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"), delegate(Texture tex)
                {
                    if (slot.Icon)
                    {
                        slot.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                    }
                });
            }

            // The closure captures this slot's item and equipID, reads the equip level again at
            // click time, and passes a zero-count placeholder when the item is not held.
            Script.EquipsListener[i].onClick = delegate(GameObject go)
            {
                if (!Locked)
                {
                    EquipHintFrame.ActiveFrame(item != null ? item : new ItemProp(equipID, 0), Hero, Hero.GetEquipLv(equipID));
                }
            };
            // Only the first wearable slot is reported to the tutorial.
            if (canEquip == null && !Locked && !worn && inBag && lvOK)
            {
                canEquip = Script.EquipsListener[i];
            }
        }

        if (canEquip != null)
        {
            tutorial.TutorialManager.Get().SendEvent(new tutorial.HeroCanEquip(canEquip));
        }
    }

    private void RefreshCard()
    {
        // The border index is Grade minus one, clamped at 0: grade 1 gives card_white and grade 4
        // gives card_blue.
        Script.CardBordSprite.spriteName = CARD_BORDS[System.Math.Max(0, Hero.Grade - 1)];
        Script.CardTypeIconSprite.spriteName = Hero.PropType == (int)PropType.STRENGTH ? "tuqian_wu" : "tuqian_mo";
        for (int i = 0; i < Script.CardStarsCheckbox.Length; i++)
        {
            Script.CardStarsCheckbox[i].isChecked = i < Hero.Star;
        }
        string[] cards = Hero.Conf.card;
        // Card art is per skin; a skin index past the card list or an empty entry leaves the
        // previous texture in place.
        if (Hero.SkinIdx < cards.Length && !string.IsNullOrEmpty(cards[Hero.SkinIdx]))
        {
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, cards[Hero.SkinIdx] + ".bundle"), delegate(Texture tex)
            {
                if (Script)
                {
                    Script.CardTexTexture.material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                }
            });
        }
    }

    // 英雄形象，换了英雄或皮肤时重建
    private void RefreshFigure()
    {
        if (_figure != null && _figureHeroID == Hero.ID && _figureSkinIdx == Hero.SkinIdx)
        {
            return;
        }
        ClearFigure();
        _figureHeroID = Hero.ID;
        _figureSkinIdx = Hero.SkinIdx;
        // The figure is parented under HeroPosObj and grayed for a locked hero.
        _figure = new UnitFigure(Hero.FigureID, Hero.Name, Script.HeroPosObj.transform, null, Hero.SkinIdx);
        _figure.GrayedFigure(Locked);
    }

    private void ClearFigure()
    {
        if (_figure != null)
        {
            _figure.DeInit();
            _figure = null;
        }
    }

    // 切换到上一个/下一个已有的英雄
    private void ShowOther(int step)
    {
        List<HeroProp> heros = App.Prop.Heros;
        // Browsing works only from an owned hero and cycles through App.Prop.Heros.
        if (Locked || heros.Count == 0)
        {
            return;
        }
        int idx = heros.IndexOf(Hero);
        // The index wraps both ways: with 5 heroes at index 0, step -1 gives (0 - 1 + 5) % 5 = 4;
        // a hero missing from the list (index -1) moves to index 0 on next.
        UIData.Hero = heros[(idx + step + heros.Count) % heros.Count];
        // The previous hero's floating labels are cleared before the new one is drawn.
        ClearAddAttrs();
        Refresh();
    }

    private void GradeUp()
    {
        // The checks match the button's visibility rules: no grade beyond the configured list, and
        // every equip of the current grade worn, before heroAdvanced is sent with the hero's UID.
        if (Hero.Grade >= Hero.Conf.gradeIDs.Length)
        {
            App.UI.ErrorMsg(TextConfig.dic[11002].value);
            return;
        }
        foreach (int equipID in Hero.GradeConf.equipIDs)
        {
            if (!Hero.EquipDic.ContainsKey(equipID))
            {
                App.UI.ErrorMsg(TextConfig.dic[11001].value);
                return;
            }
        }
        App.RPC.Remote.heroAdvanced(Hero.UID);
    }

    private void StarUp()
    {
        // Star-up needs a remaining star (positive StoneNeed) and at least that many stones before
        // heroEvolution is sent.
        if (StoneNeed <= 0)
        {
            App.UI.ErrorMsg(TextConfig.dic[11003].value);
            return;
        }
        if (StoneItem.Count < StoneNeed)
        {
            App.UI.ErrorMsg(TextConfig.dic[11004].value);
            return;
        }
        App.RPC.Remote.heroEvolution(Hero.UID);
    }

    private void SkillUp(int skillID)
    {
        int lv = Hero.GetSkillLv(skillID);
        // A skill cannot exceed the hero's level plus skin bonus; skill points and then the coin
        // cost for the current level are checked next, and a coin shortage goes to
        // PlayerProp.OnCoinLack instead of an error text.
        if (lv >= Hero.Level + Hero.HeroSkinMaxLevel)
        {
            App.UI.ErrorMsg(TextConfig.dic[11005].value);
            return;
        }
        if (App.Prop.Player.SP <= 0)
        {
            App.UI.ErrorMsg(TextConfig.dic[11006].value);
            return;
        }
        if (App.Prop.Player.Coin < SkillUpCostConfig.dic[lv].cost)
        {
            PlayerProp.OnCoinLack();
            return;
        }
        // Unlike the grade and star requests, this one identifies the hero by config ID, not UID.
        App.RPC.Remote.heroSkillUp(skillID, Hero.ID);
    }

    private void BuySP()
    {
        PlayerProp player = App.Prop.Player;
        // The price depends on purchases made today, clamped to the last PurchaseConfig row: with
        // 5 rows and DailySPBuy 7, the row at index 4 is used.
        int price = PurchaseConfig.dic[Mathf.Min(player.DailySPBuy, PurchaseConfig.arr.Count - 1)].skillPointPrice;
        MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[11011].value, player.MaxSP, price), delegate
        {
            // Gold is checked only when the player confirms, against the price captured when the
            // dialog opened.
            if (App.Prop.Player.Gold < price)
            {
                PlayerProp.OnGoldLack();
                return;
            }
            App.RPC.Remote.buySp();
        });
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
                // One label is cloned from the hidden template per entry and parented under
                // HeroPosObj at its start position; the clones stay hidden until PlayAttrs reveals
                // them.
                GameObject go = UFRuntime.Instantiate(Script.HeroAttrAddLabel.gameObject) as GameObject;
                go.transform.parent = Script.HeroPosObj.transform;
                go.transform.localScale = new Vector3(32f, 32f, 1f);
                go.transform.localPosition = new Vector3(-50f, 0, -2);
                UILabel lab = go.GetComponent<UILabel>();

                // Positive values are green with a plus sign, others red; values round to whole
                // numbers, e.g. 12.6 gives "+13" and -5 gives " -5".
                lab.text = (item.Value > 0 ? "[00ff00]" : "[ff0000]") +
                    PropTypes.dic[(int)item.Key].desc + (item.Value > 0 ? " +" : " ") + item.Value.ToString("f0");
                _attrAddLabs.Add(lab);
            }

            if (_attrAddLabs.Count > 0)
            {
                // The camera stays on for the whole sequence, which PlayAttrs starts from the
                // first label.
                Script.HeroPosCam.enabled = true;
                PlayAttrs(0);
            }
        }
    }

    private void PlayAttrs(int idx)
    {
        // Labels play in sequence: each rises to y 40 over 0.5 s, then starts a 0.2 s fade while
        // the next label begins; after the last one ClearAddAttrs destroys them all.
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
        // Script is used here without a check, so this may only run while the frame object exists.
        Script.HeroPosCam.enabled = false;
    }

    /// <summary>
    /// 英雄形象播放胜利动作
    /// </summary>
    public void PlayWinAnim()
    {
        if (_figure != null)
        {
            // The local copy keeps the callback on the figure that played win, even if _figure is
            // replaced or cleared meanwhile; after win it returns to looping idle.
            UnitFigure figure = _figure;
            figure.PlayAnimation("win", dalmetor.dalmetorAnimator.WrapMode.Once, delegate(string name)
            {
                figure.PlayAnimation("idle", dalmetor.dalmetorAnimator.WrapMode.Loop);
            });
        }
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
            // The compared props are max HP plus physical or magical attack, depending on the
            // hero's type.
            ShowPropUp(Script.GradeUpPropScript, oldHero, newHero, new UnitProp.PropDef[] { UnitProp.PropDef.HP_MAX, newHero.PropType == (int)PropType.STRENGTH ? UnitProp.PropDef.ATK_PHY : UnitProp.PropDef.ATK_MAG });

            // 新技能
            int newSkill = 0;
            // A skill present after the grade-up but not before counts as new; if several qualify,
            // the last one enumerated is shown.
            foreach (int skillID in newHero.SkillDic.Keys)
            {
                if (!oldHero.SkillDic.ContainsKey(skillID))
                {
                    newSkill = skillID;
                }
            }
            // The panel is shown only for a known skill ID.
            Script.NewSkillObj.SetActive(newSkill > 0 && SkillConfig.dic.ContainsKey(newSkill));
            if (Script.NewSkillObj.activeSelf)
            {
                Script.NewSkillDescLabel.text = SkillConfig.dic[newSkill].name + "\n" + SkillConfig.dic[newSkill].desc;
            }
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
            ShowPropUp(Script.StarUpPropScript, oldHero, newHero, new UnitProp.PropDef[] {
                UnitProp.PropDef.HP_MAX_GROW, UnitProp.PropDef.ATK_PHY_GROW, UnitProp.PropDef.ATK_MAG_GROW,
                UnitProp.PropDef.DEF_PHY_GROW, UnitProp.PropDef.DEF_MAG_GROW, UnitProp.PropDef.CRT_PHY_GROW });
        }
    }

    private static void ShowPropUp(PropUpScript[] scripts, HeroProp oldHero, HeroProp newHero, UnitProp.PropDef[] props)
    {
        // Rows beyond props are hidden. Add shows the difference in the prop's format, with a plus
        // sign when it did not drop: 100 to 112 gives +12 and 100 to 95 gives -5.
        for (int i = 0; i < scripts.Length; i++)
        {
            scripts[i].gameObject.SetActive(i < props.Length);
            if (i < props.Length)
            {
                UnitProp.PropDef pt = props[i];
                string format = UnitProp.ShowDecimal(pt) ? "F1" : "F0";
                double from = oldHero.GetProp(pt);
                double to = newHero.GetProp(pt);
                scripts[i].Title.text = PropTypes.dic[(int)pt].desc;
                scripts[i].From.text = from.ToString(format);
                scripts[i].To.text = to.ToString(format);
                scripts[i].Add.text = (to >= from ? "+" : string.Empty) + (to - from).ToString(format);
            }
        }
    }
}
