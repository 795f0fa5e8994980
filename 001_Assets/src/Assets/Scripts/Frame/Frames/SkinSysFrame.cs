/*
 * Drives the hero skin window with three tabs chosen by checkboxes: changing skins, strengthening
 * a skin, and moving a skin's strength level to another hero's skin. State lives in _tab, the
 * selected hero and skin index, and a destination hero and skin index used by the transfer tab.
 * Card clicks, tab switches and the result handlers shown all call Refresh, which re-reads heroes
 * from App.Prop, clamps indices, toggles the tab panels and rebuilds the card grids. The action
 * methods only validate locally and send a remote call; the visible state changes when a result
 * handler runs Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// 英雄皮肤界面，三页：换装(解锁/穿上皮肤)、强化(用皮肤精华或钻石，单次或一键)、转移(把一个皮肤的强化等级转给另一个英雄的皮肤)。
/// 皮肤0为英雄原本的样子，皮肤i(i>0)为HeroConfig.heroSkinId[i-1]；服务器返回结果后刷新
/// </summary>
class SkinSysFrame : BaseFrame
{
    /// <summary>
    /// Tab indices are positions in Script.RowTabCheckbox, because Init binds each checkbox to its
    /// array index through InitTab.
    /// </summary>
    private const int TAB_CHANGE = 0;
    private const int TAB_STRENGTH = 1;
    private const int TAB_TRANSFORM = 2;

    public SkinSysFrame() : base(FrameID.SKIN_SYS_FRAME, "SkinSysFrame") { }

    /// <summary>
    /// Looked up on every access, so it is null until the frame object exists; every caller tests
    /// it before use.
    /// </summary>
    private SkinSysFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<SkinSysFrameNGUI>() : null; }
    }

    private int _tab = TAB_CHANGE;
    private HeroProp _hero;
    /// <summary>
    /// Refresh clamps this to 0..heroSkinId.Length, so one past the last array slot is valid: index
    /// 0 is the unskinned look.
    /// </summary>
    private int _skinIdx;
    private HeroProp _destHero;
    /// <summary>
    /// Reset to 0 whenever a new destination hero is picked, and clamped in RefreshTransform.
    /// </summary>
    private int _destSkinIdx;
    private HeroIconScript _heroIcon;
    private HeroIconScript _destHeroIcon;
    /// <summary>
    /// Holds every card FillCards creates, across all three grids, so ClearCards can destroy them
    /// all at once before a rebuild or when the frame closes.
    /// </summary>
    private List<GameObject> _cardObjs = new List<GameObject>();

    public override void Init()
    {
        if (Script)
        {
            Script.CardTmpScript.gameObject.SetActive(false);
            // The two hero icons are created once here and only refreshed afterwards, unlike the
            // cards, which are rebuilt on every Refresh.
            _heroIcon = App.UI.InsHeroIconTmp(Script.iconObj1Obj.transform, Script.iconObj1Obj.layer).GetComponent<HeroIconScript>();
            _destHeroIcon = App.UI.InsHeroIconTmp(Script.iconObj2Obj.transform, Script.iconObj2Obj.layer).GetComponent<HeroIconScript>();

            for (int i = 0; i < Script.RowTabCheckbox.Length; i++)
            {
                InitTab(i, Script.RowTabCheckbox[i]);
            }

            Script.BtnSelect1Listener.onClick = delegate(GameObject go)
            {
                SelectHeroFrame.ActiveFrame(delegate(UnitProp unit)
                {
                    App.UI.DeActive(FrameID.SELECT_HERO_FRAME);
                    _hero = unit as HeroProp;
                    // Picking the left hero selects the skin it currently wears.
                    _skinIdx = _hero.SkinIdx;
                    Refresh();
                });
            };
            Script.BtnSelect2Listener.onClick = delegate(GameObject go)
            {
                SelectHeroFrame.ActiveFrame(delegate(UnitProp unit)
                {
                    App.UI.DeActive(FrameID.SELECT_HERO_FRAME);
                    _destHero = unit as HeroProp;
                    // The destination starts on skin 0, which Transfer rejects, so the user must
                    // pick a destination card before transferring.
                    _destSkinIdx = 0;
                    Refresh();
                });
            };

            // 换装
            Script.Btn1Listener.onClick = delegate(GameObject go)
            {
                // Nothing is sent when the chosen skin is already worn; RefreshChange also hides
                // this button in that case and when the skin is locked.
                if (_hero.SkinIdx != _skinIdx)
                {
                    App.RPC.Remote.heroSetSkinIdx(_hero.UID, _skinIdx);
                }
            };
            Script.Btn2Listener.onClick = delegate(GameObject go)
            {
                // Checking the box fires its onStateChange, which switches _tab and calls Refresh.
                Script.RowTabCheckbox[TAB_STRENGTH].isChecked = true;
            };
            Script.BtnBuyListener.onClick = delegate(GameObject go) { UnlockSkin(); };

            // 强化
            Script.BtnStrengthListener.onClick = delegate(GameObject go) { Strengthen(); };
            Script.BtnAutoStrengthListener.onClick = delegate(GameObject go) { StrengthenAuto(); };

            // 转移
            Script.BtnTransformListener.onClick = delegate(GameObject go) { Transfer(); };
        }
        base.Init();
    }

    /// <summary>
    /// The checkboxes act as radio buttons. Turning one on unchecks the others and redraws; the
    /// false events this produces do nothing, so _tab keeps the last tab that was turned on.
    /// </summary>
    private void InitTab(int idx, UICheckbox cb)
    {
        cb.onStateChange = delegate(bool state)
        {
            if (state)
            {
                _tab = idx;
                for (int i = 0; i < Script.RowTabCheckbox.Length; i++)
                {
                    if (i != idx)
                    {
                        Script.RowTabCheckbox[i].isChecked = false;
                    }
                }
                Refresh();
            }
        };
    }

    public override void DeActive()
    {
        base.DeActive();
        // Destroying the cards on close keeps a later reopen from stacking duplicate cards in the
        // grids.
        ClearCards();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script == null || App.Prop.Heros.Count == 0)
        {
            return;
        }
        // 英雄数据可能已更新
        _hero = _hero != null ? App.Prop.GetHeroByID(_hero.ID) : null;
        // A hero that is no longer found by ID falls back to the first hero and the skin it
        // currently wears.
        if (_hero == null)
        {
            _hero = App.Prop.Heros[0];
            _skinIdx = _hero.SkinIdx;
        }
        // A destination hero that is no longer found becomes null, which RefreshTransform shows as
        // the empty slot.
        _destHero = _destHero != null ? App.Prop.GetHeroByID(_destHero.ID) : null;
        // The upper bound is Length, not Length-1: with 3 configured skins, indices 0..3 are
        // valid.
        _skinIdx = Mathf.Clamp(_skinIdx, 0, _hero.Conf.heroSkinId.Length);

        Script.skinChangeObj.SetActive(_tab == TAB_CHANGE);
        Script.skinStrengthObj.SetActive(_tab == TAB_STRENGTH);
        Script.skinTransformObj.SetActive(_tab == TAB_TRANSFORM);
        Script.rightHeroIconObj.SetActive(_tab == TAB_TRANSFORM);
        // The success effect is hidden on every redraw; the strengthen result handlers turn it
        // back on after their Refresh.
        Script.strenSuccObj.SetActive(false);

        UnitProp.RefreshUI(_heroIcon, _hero);
        _heroIcon.gameObject.name = _hero.ID.ToString();
        Script.skinNameLabel.text = SkinName(_hero, _skinIdx);

        ClearCards();
        // The transfer tab uses its own left grid, while the other two tabs share cardGridGrid; in
        // both cases a card click sets _skinIdx and redraws.
        if (_tab == TAB_TRANSFORM)
        {
            FillCards(Script.transLeCardGridGrid, _hero, _skinIdx, delegate(int idx) { _skinIdx = idx; Refresh(); });
            RefreshTransform();
        }
        else
        {
            FillCards(Script.cardGridGrid, _hero, _skinIdx, delegate(int idx) { _skinIdx = idx; Refresh(); });
            if (_tab == TAB_CHANGE)
            {
                RefreshChange();
            }
            else
            {
                RefreshStrength();
            }
        }
    }

    // 皮肤等级：-1未解锁，皮肤0(原本)为0
    private static int SkinLevel(HeroProp hero, int idx)
    {
        // Skin index idx reads SkinsLevel[idx-1]; for example, idx 2 reads SkinsLevel[1].
        return idx == 0 ? 0 : hero.SkinsLevel[idx - 1];
    }

    private static string SkinName(HeroProp hero, int idx)
    {
        // Skin 0 uses a fixed text; other skins format the hero name together with the index
        // number.
        return idx == 0 ? TextConfig.dic[11050].value : string.Format(TextConfig.dic[11051].value, hero.Name, idx);
    }

    private static HeroSkinConfig SkinConf(HeroProp hero, int idx)
    {
        // Returns null for skin 0, which UnlockSkin, Strengthen and StrengthenAuto use to stop on
        // the base look.
        return idx > 0 ? HeroSkinConfig.dic[hero.Conf.heroSkinId[idx - 1]] : null;
    }

    // 某皮肤等级增加的英雄等级
    private static int LevelAdd(int lv)
    {
        // A locked skin (-1) adds 0; otherwise lv indexes HeroSkinStrength.arr directly, so level
        // 0 reads arr[0].
        return lv >= 0 ? HeroSkinStrength.arr[lv].levelHero : 0;
    }

    private void FillCards(UIGrid grid, HeroProp hero, int selected, System.Action<int> onSelect)
    {
        // Builds heroSkinId.Length+1 cards, one per skin index including 0, and hands each card's
        // own index to onSelect when it is clicked.
        for (int i = 0; i <= hero.Conf.heroSkinId.Length; i++)
        {
            GameObject obj = UFRuntime.Instantiate(Script.CardTmpScript.gameObject) as GameObject;
            obj.transform.parent = grid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.name = i.ToString();
            obj.SetActive(true);
            _cardObjs.Add(obj);

            SkinCardScript card = obj.GetComponent<SkinCardScript>();
            int lv = SkinLevel(hero, i);
            // Skin 0 always gets 0 stars; other skins pass their raw level, which is -1 while
            // locked.
            card.SetStars(i > 0 ? lv : 0);
            // The selected card gets the select border; other cards take a border by grade, where
            // Grade 1 maps to CARD_BORDS[0] and lower grades are clamped to 0.
            card.CardBord.spriteName = i == selected ? "card_select" : HeroInfoFrame.CARD_BORDS[System.Math.Max(0, hero.Grade - 1)];
            // The card art array can be shorter than the skin count; a missing or empty entry
            // leaves that card without a texture.
            if (i < hero.Conf.card.Length && !string.IsNullOrEmpty(hero.Conf.card[i]))
            {
                // Fixed before the asynchronous load so the callback uses the level at build time;
                // locked skins get the grayscale shader.
                bool gray = lv < 0;
                UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, hero.Conf.card[i] + ".bundle"), delegate(Texture tex)
                {
                    // The texture can arrive after ClearCards has destroyed the card; Unity's null
                    // check on the destroyed CardTex then skips setting the material.
                    if (card.CardTex)
                    {
                        card.CardTex.material = UFRuntime.GetMaterial(tex, Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
                    }
                });
            }
            // A copy of the loop variable gives each click handler its own index rather than the
            // last value of i.
            int idx = i;
            card.Listener.onClick = delegate(GameObject go) { onSelect(idx); };
        }
        // Tells the grid to lay out the new children on its next update.
        grid.repositionNow = true;
    }

    private void ClearCards()
    {
        // Removes cards from every grid, including the transfer tab's right-hand grid.
        for (int i = 0; i < _cardObjs.Count; i++)
        {
            UFRuntime.Destroy(_cardObjs[i]);
        }
        _cardObjs.Clear();
    }

    private void RefreshChange()
    {
        int lv = SkinLevel(_hero, _skinIdx);
        // Exactly one of three descriptions shows: the base look, an owned skin, or a locked skin.
        Script.orgSkinDescObj.SetActive(_skinIdx == 0);
        Script.activeSkinDescObj.SetActive(_skinIdx > 0 && lv >= 0);
        Script.unBuySkinDescObj.SetActive(_skinIdx > 0 && lv < 0);
        // Skin 0 has level 0, so it always counts as owned; the wear button needs an owned skin
        // that is not already worn.
        Script.Btn1Listener.gameObject.SetActive(lv >= 0 && _hero.SkinIdx != _skinIdx);
        Script.Btn2Listener.gameObject.SetActive(_skinIdx > 0 && lv >= 0);
        if (_skinIdx > 0)
        {
            HeroSkinConfig conf = SkinConf(_hero, _skinIdx);
            Script.leveAddLabel.text = string.Format(TextConfig.dic[11054].value, LevelAdd(lv));
            // The maximum level is strengthIDs.Length-1; for example, 6 strength IDs give level 5
            // and that level's hero-level bonus.
            Script.levelMaxAddLabel.text = string.Format(TextConfig.dic[11055].value, LevelAdd(conf.strengthIDs.Length - 1));
            Script.levelDescLabel.text = string.Format(TextConfig.dic[11053].value, conf.unlockGold);
        }
    }

    private void RefreshStrength()
    {
        int lv = SkinLevel(_hero, _skinIdx);
        bool canStrength = _skinIdx > 0 && lv >= 0;
        Script.strenOrgSkinDescObj.SetActive(_skinIdx == 0);
        Script.strenLockDescLabel.gameObject.SetActive(_skinIdx > 0 && lv < 0);
        Script.strenLockDescLabel.text = TextConfig.dic[11057].value;
        Script.strenSkinDescObj.SetActive(canStrength);
        if (!canStrength)
        {
            return;
        }

        HeroSkinConfig conf = SkinConf(_hero, _skinIdx);
        // strengthIDs[lv] holds the cost of going from lv to lv+1, and it is read only while lv is
        // below this maximum.
        int maxLv = conf.strengthIDs.Length - 1;
        bool isMax = lv >= maxLv;
        for (int i = 0; i < Script.strenLeStarSprite.Length; i++)
        {
            Script.strenLeStarSprite[i].gameObject.SetActive(i < lv);
        }
        for (int i = 0; i < Script.strenRiStarSprite.Length; i++)
        {
            // At max, the right side repeats the current stars; otherwise it previews one more, so
            // lv 2 shows 2 stars on the left and 3 on the right.
            Script.strenRiStarSprite[i].gameObject.SetActive(i < (isMax ? lv : lv + 1));
        }
        Script.strengthedDescLabel.text = string.Format(TextConfig.dic[11054].value, LevelAdd(lv));
        Script.heroSkinStrenConfDescLabel.text = isMax ? TextConfig.dic[11060].value : string.Format(TextConfig.dic[11058].value, LevelAdd(lv + 1));
        Script.strenItemObj.SetActive(!isMax);
        Script.BtnStrengthListener.gameObject.SetActive(!isMax);
        Script.BtnAutoStrengthListener.gameObject.SetActive(!isMax);
        if (!isMax)
        {
            HeroSkinStrength cost = HeroSkinStrength.dic[conf.strengthIDs[lv]];
            ItemProp item = App.Prop.GetItemByID(cost.costItemID);
            int have = item != null ? item.Count : 0;
            // A missing item counts as 0. The color tag changes when the amount held is below the
            // cost, for example 3/5.
            Script.itemCountLabel.text = (have < cost.costItemCount ? "[ff0000]" : "[96afd2]") + have + "/" + cost.costItemCount;
            // Shows the maximum level, which StrengthenAuto also sends as its target.
            Script.autoStrenLabel.text = string.Format(TextConfig.dic[11061].value, maxLv);
        }
    }

    private void RefreshTransform()
    {
        Script.costObj.SetActive(false);
        // Math.Max shows a locked skin's -1 as level 0.
        Script.transReSkinNameLabel.text = SkinName(_hero, _skinIdx) + " " + string.Format(TextConfig.dic[11065].value, System.Math.Max(0, SkinLevel(_hero, _skinIdx)));
        _destHeroIcon.gameObject.SetActive(_destHero != null);
        // With no destination, only the placeholder label shows and no right-hand cards are built.
        if (_destHero == null)
        {
            Script.transRiSkinNameLabel.text = TextConfig.dic[11062].value;
            return;
        }
        UnitProp.RefreshUI(_destHeroIcon, _destHero);
        _destHeroIcon.gameObject.name = _destHero.ID.ToString();
        // Clamped here rather than in Refresh, because only this tab uses the destination hero.
        _destSkinIdx = Mathf.Clamp(_destSkinIdx, 0, _destHero.Conf.heroSkinId.Length);
        Script.transRiSkinNameLabel.text = SkinName(_destHero, _destSkinIdx) + " " + string.Format(TextConfig.dic[11065].value, System.Math.Max(0, SkinLevel(_destHero, _destSkinIdx)));
        // The right-hand cards go into the same _cardObjs list, so the ClearCards call at the
        // start of Refresh removes them too.
        FillCards(Script.transRiCardGridGrid, _destHero, _destSkinIdx, delegate(int idx) { _destSkinIdx = idx; Refresh(); });

        int lv = SkinLevel(_hero, _skinIdx);
        // The cost is looked up by the source skin's level; skin 0, or a level with no
        // HeroSkinTransfer entry, shows no cost.
        if (_skinIdx > 0 && HeroSkinTransfer.dic.ContainsKey(lv))
        {
            Script.costObj.SetActive(true);
            Script.costStoneLabel.text = HeroSkinTransfer.dic[lv].costGold.ToString();
        }
    }

    private void UnlockSkin()
    {
        HeroSkinConfig conf = SkinConf(_hero, _skinIdx);
        // Only a locked skin other than skin 0 continues.
        if (conf == null || SkinLevel(_hero, _skinIdx) >= 0)
        {
            return;
        }
        MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[11052].value, conf.unlockGold), delegate
        {
            // Gold is checked inside the confirm callback, so it uses the balance at the moment
            // the player accepts.
            if (App.Prop.Player.Gold < conf.unlockGold)
            {
                PlayerProp.OnGoldLack();
                return;
            }
            App.RPC.Remote.heroUnlockSkin(_hero.UID, conf.id);
        });
    }

    private void Strengthen()
    {
        HeroSkinConfig conf = SkinConf(_hero, _skinIdx);
        int lv = SkinLevel(_hero, _skinIdx);
        if (conf == null || lv < 0)
        {
            App.UI.ErrorMsg(TextConfig.dic[11057].value);
            return;
        }
        // Uses the same maximum as RefreshStrength: with 6 strength IDs, level 5 stops here.
        if (lv >= conf.strengthIDs.Length - 1)
        {
            App.UI.ErrorMsg(TextConfig.dic[11060].value);
            return;
        }
        HeroSkinStrength cost = HeroSkinStrength.dic[conf.strengthIDs[lv]];
        ItemProp item = App.Prop.GetItemByID(cost.costItemID);
        // When the held items cover the cost, the request is sent with false; otherwise the player
        // is asked to pay costGold, and the request is sent with true.
        if (item != null && item.Count >= cost.costItemCount)
        {
            App.RPC.Remote.heroStrengthSkin(_hero.UID, conf.id, false);
            return;
        }
        // 皮肤精华不足时可用钻石
        MsgFrame.ActiveYesNo(string.Format(TextConfig.dic[11059].value, ItemConfig.dic[cost.costItemID].name, cost.costGold), delegate
        {
            if (App.Prop.Player.Gold < cost.costGold)
            {
                PlayerProp.OnGoldLack();
                return;
            }
            App.RPC.Remote.heroStrengthSkin(_hero.UID, conf.id, true);
        });
    }

    private void StrengthenAuto()
    {
        HeroSkinConfig conf = SkinConf(_hero, _skinIdx);
        int lv = SkinLevel(_hero, _skinIdx);
        // Unlike Strengthen, this gives no gold fallback, and it silently ignores skins that are
        // locked, skin 0 or already at the maximum.
        if (conf == null || lv < 0 || lv >= conf.strengthIDs.Length - 1)
        {
            return;
        }
        HeroSkinStrength cost = HeroSkinStrength.dic[conf.strengthIDs[lv]];
        ItemProp item = App.Prop.GetItemByID(cost.costItemID);
        // Requires enough items for at least the next step before asking the server to go as far
        // as the maximum level.
        if (item == null || item.Count < cost.costItemCount)
        {
            App.UI.ErrorMsg(string.Format(TextConfig.dic[11066].value, ItemConfig.dic[cost.costItemID].name));
            return;
        }
        App.RPC.Remote.heroStrengthSkinAuto(_hero.UID, conf.id, conf.strengthIDs.Length - 1);
    }

    private void Transfer()
    {
        // Checks run in order: a distinct destination, two owned skins that are not skin 0, a
        // source level above the destination's with a HeroSkinTransfer entry, then gold. For
        // example, source 4 into destination 2 passes, while 2 into 2 fails.
        if (_destHero == null || _destHero == _hero)
        {
            App.UI.ErrorMsg(TextConfig.dic[11062].value);
            return;
        }
        int lv = SkinLevel(_hero, _skinIdx);
        int destLv = SkinLevel(_destHero, _destSkinIdx);
        if (_skinIdx == 0 || _destSkinIdx == 0 || lv < 0 || destLv < 0)
        {
            App.UI.ErrorMsg(TextConfig.dic[11057].value);
            return;
        }
        if (lv <= destLv || !HeroSkinTransfer.dic.ContainsKey(lv))
        {
            App.UI.ErrorMsg(TextConfig.dic[11063].value);
            return;
        }
        if (App.Prop.Player.Gold < HeroSkinTransfer.dic[lv].costGold)
        {
            PlayerProp.OnGoldLack();
            return;
        }
        // Both SkinConf calls return a config here, because skin 0 was rejected above.
        App.RPC.Remote.heroTransferSkin(_hero.UID, SkinConf(_hero, _skinIdx).id, _destHero.UID, SkinConf(_destHero, _destSkinIdx).id);
    }

    /// <summary>
    /// 从英雄详情打开某英雄的皮肤
    /// </summary>
    public static void ActiveFrame(HeroProp hero)
    {
        // Sets the selection only if the frame object already exists; Refresh later re-fetches
        // this hero by ID.
        SkinSysFrame frame = App.UI.GetFrame(FrameID.SKIN_SYS_FRAME) as SkinSysFrame;
        if (frame != null)
        {
            frame._hero = hero;
            frame._skinIdx = hero.SkinIdx;
        }
        HallFrame.ActiveFrame(new UIData(FrameID.SKIN_SYS_FRAME));
    }

    /// <summary>
    /// 解锁成功：选中并展示新皮肤
    /// </summary>
    public void HeroSkinUnlockSucc(int skinIdx)
    {
        _skinIdx = skinIdx;
        // Refresh runs first, so _hero is re-fetched before it is shown.
        Refresh();
        if (_hero != null)
        {
            HeroShowFrame.ShowHero(_hero, -1);
        }
    }

    public void HeroSkinStrenResult(int level)
    {
        // Refresh hides strenSuccObj, so the effect is turned on after it.
        Refresh();
        if (Script)
        {
            Script.strenSuccObj.SetActive(true);
        }
    }

    public void HeroSkinStrenResultAuto(int[] levels)
    {
        Refresh();
        // When the levels array is empty, the effect stays hidden.
        if (Script && levels.Length > 0)
        {
            Script.strenSuccObj.SetActive(true);
        }
    }

    public void HeroSkinTransSucc()
    {
        Refresh();
    }
}
