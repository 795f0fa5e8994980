/*
 * Lets the player feed an item of use type EAT to owned heroes. A click on a hero uses one item,
 * and holding for 500 ms starts repeated use, where each finished count tween triggers the next
 * use. Uses are only counted locally, per hero in _eatDic and overall in _useCount; DeActive then
 * sends one heroUseItem request for each hero with a positive count. LateUpdate animates the
 * experience bar and the level shown on the icon toward the pending total. The input delegates,
 * UseItem and LateUpdate share _usingHero, _useItemScript, _useDelay and _isUsing to track which
 * hero is being fed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class ItemUseFrame : BaseFrame
{
    public ItemUseFrame()
        : base(FrameID.ITEM_USE_FRAME, "ItemUseFrame")
    {
    }

    private ItemUseFrameNGUI Script
    {
        get
        {
            return FrameObj ? FrameObj.GetComponent<ItemUseFrameNGUI>() : null;
        }
    }

    private ItemProp _item;

    public override void Init()
    {
        if (Script)
        {
            // The template's icon is replaced before any cloning, so every hero row cloned in
            // Refresh carries the replacement.
            Script.BagHeroScriptScript.IconScript = App.UI.ReplaceHeroIcon(Script.BagHeroScriptScript.IconScript);

            Script.BtnBackListener.onClick = delegate(GameObject go)
            {
                App.UI.DeActive(ID);
            };
        }
        base.Init();
    }

    private List<GameObject> _objs = new List<GameObject>();

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            // Only heroes with a positive UID are listed.
            for (int i = 0; i < App.Prop.Heros.Count; i++)
            {
                if (App.Prop.Heros[i].UID > 0)
                {
                    GameObject go = UnityFramework.Runtime.UFRuntime.Instantiate(Script.BagHeroScriptScript.gameObject) as GameObject;
                    go.transform.parent = Script.OpenGGrid.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.position = Vector3.zero;
                    go.SetActive(true);
                    // Names sort higher level, grade and star first: level 40, grade 2, star 3
                    // gives 959, 7 and 6, so "95976".
                    go.name = (999 - App.Prop.Heros[i].Level).ToString("D3") +
                                (9 - App.Prop.Heros[i].Grade).ToString("D1") +
                                (9 - App.Prop.Heros[i].Star).ToString();
                    _objs.Add(go);

                    RefreshHero(App.Prop.Heros[i], go);
                }
            }
            Script.OpenGGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Counts pending uses per hero, keyed by the HeroProp reference; these counts are what
    /// DeActive sends to the server.
    /// </summary>
    private Dictionary<HeroProp, ItemProp> _eatDic = new Dictionary<HeroProp, ItemProp>();

    private void RefreshHero(HeroProp hero, GameObject obj)
    {
        HeroUseItemScript useItemScript = obj.GetComponent<HeroUseItemScript>();
        HeroProp.RefreshUI(useItemScript.IconScript, hero);
        useItemScript.NameLab.text = hero.Conf.name;
        useItemScript.TypeIcon.spriteName = hero.Conf.propType == (int)PropType.STRENGTH ? "wu" : "mo";

        // A hero at the player's hero level cap, or with a negative ExpNextLv, shows a full grey
        // bar and the max label.
        bool isMax = hero.Level >= App.Prop.Player.HeroMaxLv || hero.ExpNextLv < 0;
        float expCur = hero.ExpCurLv;
        float expNext = hero.ExpNextLv;
        // For example, 30 of 120 experience gives 0.25, so the bar is 205 * 0.25 = 51.25 wide.
        float expRate = !isMax ? expCur / expNext : 1.0f;

        useItemScript.LvUPObj.SetActive(false);

        useItemScript.ExpBar.transform.localScale = new Vector3(205 * expRate, 27, 1);
        useItemScript.ExpBar.color = isMax ? Color.gray : Color.white;
        useItemScript.MaxLab.enabled = isMax;

        useItemScript.UseLab.gameObject.SetActive(false);

        // Press stores this hero and starts a 500 ms hold only when no other hero is pending;
        // releasing while the delay is still running cancels the hold. _isUsing follows the press
        // state.
        useItemScript.Listener.onPress = useItemScript.IconScript.Listener.onPress = delegate(GameObject go, bool isPress)
        {
            if (_item == null || _item.Count <= 0)
            {
                return;
            }
            if (isPress)
            {
                if (_usingHero == null && _useItemScript == null)
                {
                    _usingHero = hero;
                    _useItemScript = useItemScript;
                    _useDelay = 500;
                }
            }
            else
            {
                if (_useDelay > 0)
                {
                    _useDelay = 0;
                    _usingHero = null;
                    _useItemScript = null;
                }
            }
            _isUsing = isPress;
        };

        // A click uses one item only when no hero is pending, then clears the hold flags.
        useItemScript.Listener.onClick = useItemScript.IconScript.Listener.onClick = delegate(GameObject go)
        {
            if (_item == null || _item.Count <= 0)
            {
                return;
            }

            if (_usingHero == null && _useItemScript == null)
            {
                UseItem(hero, useItemScript);
            }
            _isUsing = false;
            _useDelay = 0;
        };

        // Dragging, such as scrolling the list, cancels a hold that has not started yet and stops
        // repeated use.
        useItemScript.Listener.onDrag = useItemScript.IconScript.Listener.onDrag = delegate(GameObject go, Vector2 delta)
        {
            _isUsing = false;
            if (_useDelay > 0)
            {
                _usingHero = null;
                _useItemScript = null;
            }
            _useDelay = 0;
        };
    }

    /// <summary>
    /// Milliseconds left before a hold starts repeating; LateUpdate lowers it by
    /// App.Clock.DeltaMillis.
    /// </summary>
    private long _useDelay = 0;
    private bool _isUsing = false;

    private HeroProp _usingHero = null;
    private HeroUseItemScript _useItemScript = null;
    /// <summary>
    /// Fraction of the bar currently drawn while animating; _usingLvUp counts the level-ups already
    /// shown.
    /// </summary>
    private float _usingRate = 0;
    private int _usingLvUp = 0;
    /// <summary>
    /// Uses made across all heroes since ActiveFrame; it is checked against _item.Count because the
    /// item's own count is not lowered here.
    /// </summary>
    private int _useCount = 0;

    /// <summary>
    /// Returns false without using for a missing or non-EAT item, when all items are already used,
    /// or when the pending uses already reach the hero level cap. The cap check uses the level
    /// before this use: exp 500, 3 eaten and useParam 100 check CalcLevel(800).
    /// </summary>
    private bool UseItem(HeroProp hero, HeroUseItemScript useItemScript)
    {
        if (_item == null || _item.Conf.useType != (int)ItemConfig.UseType.EAT)
        {
            return false;
        }

        if (_useCount >= _item.Count)
        {
            App.UI.ErrorMsg(TextConfig.dic[2509].value);
            return false;
        }

        if (!_eatDic.ContainsKey(hero))
        {
            _eatDic.Add(hero, new ItemProp(_item.ID, 0));
        }
        ItemProp eaten = _eatDic[hero];

        int lv = HeroProp.CalcLevel(hero.Exp + eaten.Count * _item.Conf.useParam);
        if (lv >= App.Prop.Player.HeroMaxLv)
        {
            App.UI.ErrorMsg(TextConfig.dic[2510].value);
            return false;
        }

        // The starting bar rate is taken only when no hero script is pending, so a chain of uses
        // keeps animating from where it is.
        if (_useItemScript == null)
        {
            _usingRate = HeroProp.CalcExpRate(hero.Exp + eaten.Count * _item.Conf.useParam);
        }
        _usingHero = hero;
        _useItemScript = useItemScript;
        // Levels gained by the uses before this one, so LateUpdate animates upward from there.
        _usingLvUp = HeroProp.CalcLevel(hero.Exp + eaten.Count * _item.Conf.useParam) - hero.Level;

        UISpriteAnimation sprAnim = useItemScript.EatSpr.GetComponent<UISpriteAnimation>();

        sprAnim.gameObject.SetActive(true);
        sprAnim.Reset();

        _useCount++;

        eaten.Count++;

        useItemScript.UseLab.text = "x" + eaten.Count;
        useItemScript.UseLab.transform.localScale = new Vector3(36, 36, 1);
        useItemScript.UseLab.gameObject.SetActive(true);
        // While held, the count tween lasts 0.03 s instead of 0.3 s. When it ends, it uses again
        // for the same hero if still held and items remain; if that fails, it hides the effect and
        // destroys the tween component.
        TweenScale.Begin(useItemScript.UseLab.gameObject,
                        _isUsing ? 0.03f : 0.3f,
                        new Vector3(40, 40, 1)).onFinished = delegate(UITweener t)
        {
            bool suc = false;
            if (_usingHero == null || _usingHero == hero)
            {
                if (_item.Count > _useCount && _isUsing)
                {
                    suc = UseItem(hero, useItemScript);
                }
            }
            if (!suc)
            {
                sprAnim.gameObject.SetActive(false);
                useItemScript.UseLab.gameObject.SetActive(false);
                GameObject.Destroy(t);
            }

        };
        return true;
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        if (Script)
        {
            if (_useDelay > 0)
            {
                _useDelay -= App.Clock.DeltaMillis;
                // When the delay runs out while the press is still held, this makes the first
                // repeated use; later uses come from the tween chain.
                if (_useDelay <= 0)
                {
                    if (_isUsing && _usingHero != null && _useItemScript != null)
                    {
                        UseItem(_usingHero, _useItemScript);
                    }
                }
            }

            if (_usingHero != null && _eatDic.ContainsKey(_usingHero) && _useItemScript)
            {
                ItemProp eaten = _eatDic[_usingHero];

                int exp = eaten.Count * _item.Conf.useParam;
                float expCurRate = HeroProp.CalcExpRate(_usingHero.Exp);
                float expRate = HeroProp.CalcExpRate(_usingHero.Exp + exp);
                // The level gained is clamped to the hero level cap before the current level is
                // subtracted.
                int lvUp = Math.Min(App.Prop.Player.HeroMaxLv, HeroProp.CalcLevel(_usingHero.Exp + exp)) - _usingHero.Level;


                // The bar moves faster while more levels are left to show: with lvUp 3 and 1
                // already shown, it grows by about 0.6 per frame.
                _usingRate += 0.19999999f * (lvUp - _usingLvUp + 1);
                if (_usingLvUp < lvUp)
                {
                    // Each time the rate passes 1, one more level is shown on the icon together
                    // with HeroSkinMaxLevel, a popup rises by 40 and a sound plays. The rate then
                    // restarts at 0.
                    if (_usingRate > 1)
                    {
                        _usingLvUp++;
                        _useItemScript.IconScript.Level.text = (_usingHero.Level + _usingLvUp + _usingHero.HeroSkinMaxLevel).ToString();
                        _useItemScript.LvUPObj.transform.localPosition = new Vector3(-108, 0, -10);
                        _useItemScript.LvUPObj.SetActive(true);
                        TweenPosition.Begin(_useItemScript.LvUPObj, 0.3f, new Vector3(-108, 40, -10)).onFinished = delegate(UITweener t)
                        {
                            t.gameObject.SetActive(false);
                        };

                        _usingRate = 0.0f;

                        AudioMgr.PlaySE("common_hero_lvlup");
                    }
                    _useItemScript.ExpBar.transform.localScale = new Vector3(205 * _usingRate, 25, 1);
                }
                else
                {
                    // Once every level-up has been shown, the bar grows to min(expRate,
                    // _usingRate), or stays full and grey at the cap.
                    bool isMax = _usingHero.Level + lvUp >= App.Prop.Player.HeroMaxLv;
                    _useItemScript.ExpBar.color = isMax ? Color.gray : Color.white;
                    _useItemScript.MaxLab.enabled = isMax;
                    _useItemScript.ExpBar.transform.localScale = new Vector3(205 * (isMax ? 1.0f : Math.Max(0, Math.Min(expRate, _usingRate))), 25, 1);

                    if (_usingRate > expRate)
                    {
                        // After the bar passes its target, the pending hero is cleared, unless a
                        // hold delay is still running, so clicks work again.
                        if (_useDelay <= 0)
                        {
                            _useItemScript = null;
                            _usingHero = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the pending hero and the use count for the new item; _eatDic is emptied only on
    /// DeActive. If the frame is already open, only the item changes.
    /// </summary>
    public static void ActiveFrame(ItemProp item)
    {
        ItemUseFrame frame = App.UI.GetFrame(FrameID.ITEM_USE_FRAME) as ItemUseFrame;
        if (frame != null)
        {
            frame._item = item;
            frame._usingHero = null;
            frame._useCount = 0;
        }
        if (!frame.Actived)
        {
            App.UI.Active(FrameID.ITEM_USE_FRAME);
        }
    }

    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.gameObject : null, true, delegate(GameObject go)
        {
            _disableViewports = true;
        });
    }

    public override void DeActive()
    {
        // After the scale-out, the rows are destroyed and the batched uses are sent, one request
        // per hero with a positive count, before the map is cleared.
        ScaleObj(Script ? Script.gameObject : null, false, delegate(GameObject go)
        {
            base.DeActive();
            ClearObjs();
            foreach (HeroProp hp in _eatDic.Keys)
            {
                ItemProp eaten = _eatDic[hp];
                if (eaten.Count > 0)
                {
                    App.RPC.Remote.heroUseItem(hp.UID, eaten.ID, eaten.Count);
                }
            }
            _eatDic.Clear();
        });
    }

    private void ClearObjs()
    {
        for (int i = 0; i < _objs.Count; i++)
        {
            GameObject.Destroy(_objs[i]);
        }
        _objs.Clear();
    }
}
