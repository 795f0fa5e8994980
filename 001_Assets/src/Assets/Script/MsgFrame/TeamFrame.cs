/*
 * Drives the squad-picking screen shown before a battle. The player's heroes appear in a
 * scrollable grid that can be filtered by row, and tapping one moves a copy into one of up to five
 * team slots; tapping a slot icon removes it again. Active rebuilds the hero lists and preloads
 * the map for the current mode (PVE stage, arena rank, camp or boss). Refresh redraws the slots,
 * the grid and the combat total, and OnBattleStart sends the chosen UIDs to the server for that
 * mode. The selection lives in two collections that must change together: _selectHeros holds the
 * heroes in order, and _selectDic maps each one to its slot icon.
 */
using UnityEngine;
using UnityFramework;
using UnityFramework.Resource;
using UnityFramework.Runtime;
using System.Collections.Generic;
using System;
using tutorial;


class TeamFrame : BaseFrame
{
    /// <summary>
    /// Every owned hero, ordered by level, then grade, then star, all descending (see
    /// AddSortedHero). Validity and tab filtering happen only when the grid is drawn, so the list
    /// itself is never filtered.
    /// </summary>
    List<HeroProp> _sortedHeros = new List<HeroProp>();
    /// <summary>
    /// Grid icons in the order they were drawn. Index k is the k-th hero of _sortedHeros that
    /// passed IsValid and the current tab filter, and OnHeroSelectClick relies on that alignment.
    /// </summary>
    List<GameObject> _objs = new List<GameObject>();
    List<HeroProp> _selectHeros = new List<HeroProp>();
    /// <summary>
    /// Maps each selected hero to its icon in the team slots. Its key set must match _selectHeros,
    /// because PlayHeroSelect looks up every entry of that list here.
    /// </summary>
    Dictionary<HeroProp, HeroIconScript> _selectDic = new Dictionary<HeroProp, HeroIconScript>();
    /// <summary>
    /// Boss mode only: maps each hero to its grid icon so Update can tick the revive countdown. It
    /// is emptied together with the grid in ClearObjs.
    /// </summary>
    Dictionary<HeroProp, HeroIconScript> _bossReviveDic = new Dictionary<HeroProp, HeroIconScript>();

    /// <summary>
    /// Row filter for the grid: 0 shows every hero, and any other value keeps only heroes whose
    /// Conf.rowType equals it.
    /// </summary>
    int _tabIdx = 0;
    bool _lockStart = false;
    /// <summary>
    /// Lets the first tab state change, which fires while the tabs are being set up, pass without
    /// playing the filter sound.
    /// </summary>
    bool m_bFirstChange = true;
	

    UIDraggablePanel _dragPanel;

	public TeamFrame():base(FrameID.TEAM_FRAME, "TeamFrame")
    {

    }

    /// <summary>
    /// Calls GetComponent on every access and yields null while FrameObj is missing, which is why
    /// most methods check Script first.
    /// </summary>
    TeamFrameNGUI Script { get{ return FrameObj ? FrameObj.GetComponent<TeamFrameNGUI>() : null; } }
    TeamData UIData { get { return _uiData as TeamData; } }
    TeamProp Team
    {
        get
        {
            // No team is tied to an id of 0 or below. Otherwise a missing TeamProp is created and
            // registered in App.Prop.Teams, so reading this property can add a team.
            if (UIData.TeamID <= 0) return null;
            TeamProp team = App.Prop.GetTeamByID(UIData.TeamID);
            if (team == null)
            {
                team = new TeamProp(UIData.TeamID);
                App.Prop.Teams.Add(team);
            }
            return team;
        }
    }
    /// <summary>
    /// Null when PveID has no config entry; callers treat that as "not a PVE battle".
    /// </summary>
    PVEConfig PVEConf { get { return PVEConfig.dic.ContainsKey(UIData.PveID) ? PVEConfig.dic[UIData.PveID] : null; } }

    public override void Init()
    {
        if (Script)
        {
            _dragPanel = FrameObj.GetComponentInChildren<UIDraggablePanel>();
            // Wires each row tab with its own index, which becomes _tabIdx when that tab is
            // checked.
            for (int idx = 0; idx < Script.RowTabCheckbox.Length; idx++) InitTab(idx, Script.RowTabCheckbox[idx]);
            Script.BtnStartListener.onClick = OnBattleStart;
            TutorialManager.Get().RegistUIButton(Script.BtnStartListener,"team_battle_start");
        }
        base.Init();
    }

    public override void Active()
    {
        // Re-arms the start button each time the frame opens; OnBattleStart sets the flag again.
        _lockStart = false;
        if (Script)
        {
            // Rebuilds the sorted list and the preselection before Refresh draws anything.
            InitSortedHeros();
            // The modes are tested in the same order as in OnBattleStart. A defence team (TeamID
            // 7) matches none of them, so no map is loaded for it.
            if (PVEConf != null)
            {
                BattleSceneMgr.LoadBattleMap(PVEConf.sceneId);
                PreLoaderMgr.LoadEnemyUnit(PVEConf.id);
            }
            else if (UIData.ArenaChallengeRank > 0)
            {
                BattleSceneMgr.LoadBattleMap(BattleSysConf.STR_PVP_SCENE);
            }
            else if (UIData.CampID > 0)
            {
                BattleSceneMgr.LoadBattleMap(CampConfig.dic[UIData.CampID].scene);
            }
            else if (UIData.IsBossTeam)
            {
                BattleSceneMgr.LoadBattleMap(BattleSysConf.STR_BOSS_SCENE);
            }

            Script.BtnBossReviveListener.gameObject.SetActive(UIData.IsBossTeam);
            Script.BtnBossReviveListener.onClick = (obj) =>
            {
                // The loop stops at the first hero still cooling down, so countGold ends up either
                // 0 or one reviveGoldCost, never a sum per hero.
                int countGold = 0;
                foreach (HeroProp prop in App.Prop.Heros)
                {
                    long lastBossTime = App.Clock.LocalUTCMillis - prop.LastBossTime;
                    // reviveTime is in seconds and the clock is in milliseconds. For example, with
                    // reviveTime 300, a hero whose LastBossTime was 250,000 ms ago is still down,
                    // because 250,000 < 300,000.
                    if (lastBossTime >= 1000 * BossDataConfig.dic[0].reviveTime) continue;

                    countGold += BossDataConfig.dic[0].reviveGoldCost;
                    break;
                }
                // With no hero cooling down, the player sees a plain OK notice and the revive
                // request is still sent when it is confirmed.
                if (countGold == 0)
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[10055].value, MsgFrame.MsgType.MSG_OK,
                     () =>
                     {
                         App.RPC.Remote.BossRevive();
                     },
                    null);
                }
                else
                {
                    MsgFrame.ActiveFrame(TextConfig.dic[10056].value + countGold + TextConfig.dic[10057].value, MsgFrame.MsgType.MSG_YESNO,
                        () =>
                        {
                            App.RPC.Remote.BossRevive();
                        },
                     null);
                }

            };
        }
        base.Active();
    }

    public override void DeActive()
    {
        if (Script)
        {
            // Scrolls the grid back to its start so the next opening begins at the top.
            _dragPanel.ResetPosition();
        }

        base.DeActive();
        // Destroys only the grid icons. Slot icons stay until the next RefreshHeroSelect clears
        // them.
        ClearObjs();
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Script)
        {
            ShowLimitTips();
            // Must run before RefreshHeroInBag, which marks grid icons as selected by checking the
            // _selectDic that this call fills.
            RefreshHeroSelect();
            RefreshHeroInBag();
            RefreshCombat();
        }
    }

    public override void Update()
    {
        // Only the boss team has countdowns to update.
        if (UIData.IsBossTeam == false) return;
        foreach (KeyValuePair<HeroProp, HeroIconScript> pair in _bossReviveDic)
        {
            if (pair.Value.BossReviveTime.gameObject.activeInHierarchy == false) continue;

            // Milliseconds left before the hero can fight again. Once this reaches zero, the icon
            // is redrawn in its ready state.
            long needTime = BossDataConfig.dic[0].reviveTime * 1000 - (App.Clock.LocalUTCMillis - pair.Key.LastBossTime);
            if (needTime <= 0)
            {
                UnitProp.RefreshUIOfBossTeam(pair.Value, pair.Key);
            }
            // Formats the remaining time as red minutes:seconds. For example, needTime 224,500
            // gives 224 s, which shows as "03:44".
            pair.Value.BossReviveTime.text = "[ff0000]" + (needTime / 1000 / 60).ToString("d2") + ":" + (needTime / 1000 % 60).ToString("d2");
        }
    }

    private void RefreshHeroInBag()
    {
        int idx = 0;
        // Clears _objs and _bossReviveDic first. Without this, the boss-mode Dictionary.Add below
        // would throw on a hero already present from an earlier draw.
        ClearObjs();
        for (int i = 0; i < _sortedHeros.Count; i++)
        {
            HeroProp hero = _sortedHeros[i];
            if (!IsValid(hero)) continue;
            if (_tabIdx > 0 && hero.Conf.rowType != _tabIdx) continue;

            GameObject item = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer, true);
            SysUtil.GetComponent<UIDragPanelContents>(item).draggablePanel = _dragPanel;
            // Zero-padded names such as "0003" make string order match draw order.
            item.name = idx.ToString("D4");
            item.SetActive(true);
            _objs.Add(item);
            HeroIconScript iconScript = item.GetComponent<HeroIconScript>();
            if (UIData.CampID > 0)
            {
                UnitProp.RefresUIWithHp(iconScript, hero);
            }
            else if (UIData.IsBossTeam)
            {
                UnitProp.RefreshUIOfBossTeam(iconScript, hero);
                _bossReviveDic.Add(hero, iconScript);
            }
            else
            {
                UnitProp.RefreshUI(iconScript, hero);
            }
            // Shows the selected mark on heroes that already sit in a slot.
            UnitProp.ShowSelect(iconScript, _selectDic.ContainsKey(hero));
            OnHeroInBagClick(iconScript, hero);

            idx++;
            // idx is incremented first, so the tutorial keys start at "team_hero1" for the first
            // visible icon.
            TutorialManager.Get().RegistUIButton(iconScript.Listener, "team_hero" + (idx));
        }
        // Asks the grid to lay out the new children.
        Script.HeroGridGrid.repositionNow = true;
    }

    private void RefreshHeroSelect()
    {
        // Destroys old slot icons and empties _selectDic, so the Add calls below cannot meet a
        // duplicate key.
        ClearSelects();
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            // Slot i receives the i-th hero of the ordered selection, with a small negative z so
            // the icon draws in front of the slot.
            GameObject item = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[i].transform, Script.TeamMemPosObj[i].gameObject.layer, true);
            HeroIconScript iconScript = item.GetComponent<HeroIconScript>();
            _selectDic.Add(_selectHeros[i], iconScript);
            item.transform.localPosition = new Vector3(0, 0, -5);
            if (UIData.CampID > 0)
            {
                UnitProp.RefresUIWithHp(iconScript, _selectHeros[i]);
            }
            else
            {
                UnitProp.RefreshUI(iconScript, _selectHeros[i]);
            }
            OnHeroSelectClick(iconScript, _selectHeros[i]);
        }
    }


    void RefreshCombat()
    {
        int combat = 0;
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            combat += _selectHeros[i].Combat;
        }
        // The bracketed hex codes are colour tags for the label: the caption takes the first
        // colour, "[-]" ends it, and the summed Combat of the selected heroes follows in the
        // second colour.
        Script.CombatLabel.text = "[96afd2]" + TextConfig.dic[4000].value + "[-][19f5ff]\n" + combat;
    }

    void OnHeroInBagClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = (go) =>
        {
            // Ignores heroes already in the team, heroes this mode does not allow (CanSelect), and
            // clicks once five slots are filled.
            if (_selectDic.ContainsKey(hero)) return;
            if (!CanSelect(hero)) return;
            if (_selectDic.Count >= 5) return;

            FigureUnitConfig figureConf = FigureUnitConfig.dic[hero.FigureID];
            AudioMgr.PlaySE(string.IsNullOrEmpty(figureConf.heroVoice) ? "common_add_queue" : figureConf.heroVoice);

            // Inserts the hero at its sorted position before the dictionary is updated.
            // PlayHeroSelect below needs both to be done, because it reads _selectDic for every
            // entry of _selectHeros.
            AddSelectHero(hero);
            // The new icon starts under the slots' shared parent at the grid icon's world
            // position. PlayHeroSelect then reparents it to its slot and tweens it in, which makes
            // it fly over from the grid.
            GameObject item = App.UI.InsHeroIconTmp(Script.TeamMemPosObj[0].transform.parent, Script.TeamMemPosObj[0].gameObject.layer);
            item.transform.position = iconScript.transform.position;
            if (UIData.CampID > 0)
            {
                UnitProp.RefresUIWithHp(item.GetComponent<HeroIconScript>(), hero);
            }
            else
            {
                UnitProp.RefreshUI(item.GetComponent<HeroIconScript>(), hero);
            }

            item.SetActive(true);
            _selectDic.Add(hero, item.GetComponent<HeroIconScript>());
            OnHeroSelectClick(item.GetComponent<HeroIconScript>(), hero);
            UnitProp.ShowSelect(iconScript, true);
            // Also moves the icons already in slots, since the insertion may have pushed them one
            // slot further.
            PlayHeroSelect();
            RefreshCombat();
        };
    }

    void OnHeroSelectClick(HeroIconScript iconScript, HeroProp hero)
    {
        iconScript.Listener.onClick = (go) =>
        {
            // The check keeps a second tap during the exit tween from removing the hero twice.
            if (_selectDic.ContainsKey(hero))
            {
                GameObject removeObj = _selectDic[hero].gameObject;
                // Slides the icon 120 units left and up over 0.2 s and destroys it when the tween
                // finishes. removeObj is captured before the hero is removed from _selectDic.
                TweenPosition.Begin(_selectDic[hero].gameObject, 0.2f, _selectDic[hero].transform.localPosition +
                                                                         new Vector3(-120, 120)).onFinished =
                    (t) => { UFRuntime.Destroy(removeObj); };
                
                AudioMgr.PlaySE("common_remove_queue");
                _selectHeros.Remove(hero);
                _selectDic.Remove(hero);
                // Closes the gap left by the removed hero by moving the rest into slots 0 to n-1.
                PlayHeroSelect();
                int idx = 0;
                // Repeats the grid's filter to find this hero's index in _objs. If the current tab
                // hides the hero, no grid icon is cleared.
                for (int i = 0; i < _sortedHeros.Count; i++)
                {
                    if (!IsValid(_sortedHeros[i])) continue;
                    if (_tabIdx > 0 && _sortedHeros[i].Conf.rowType != _tabIdx) continue;

                    if (_sortedHeros[i] == hero)
                    {
                        UnitProp.ShowSelect(_objs[idx].GetComponent<HeroIconScript>(), false);
                        break;
                    }
                    idx++;
                }
                RefreshCombat();
            }
        };
    }

    void PlayHeroSelect()
    {
        for (int i = 0; i < _selectHeros.Count; i++)
        {
            GameObject item = _selectDic[_selectHeros[i]].gameObject;
            // Reparenting first lets the tween run in the slot's local space, so it ends centred
            // on the slot at z -5.
            item.transform.parent = Script.TeamMemPosObj[i].transform;
            item.transform.localScale = Vector3.one;
            TweenPosition.Begin(item, 0.2f, new Vector3(0, 0, -5));
        }
    }

    bool IsValid(HeroProp hero)
    {
        // Heroes with no positive UID are never shown. When the team has no TeamConfig entry,
        // every other hero is allowed.
        if (hero.UID <= 0) return false;
        if (!TeamConfig.dic.ContainsKey(UIData.TeamID)) return true;
        TeamConfig teamConf = TeamConfig.dic[UIData.TeamID];
        switch (teamConf.limitType)
        {
            case 1://1性别
                // A hero whose gender flag is true needs limitParam 1, and one whose flag is false
                // needs limitParam 0.
                return hero.Conf.gender ? teamConf.limitParam == 1 : teamConf.limitParam == 0;
            case 2://2等级
                // For example, with limitParam 40, a level 35 hero with HeroSkinMaxLevel 5 passes
                // because 35 + 5 = 40.
                return (hero.Level + hero.HeroSkinMaxLevel) >= teamConf.limitParam;
            case 3://3装备
                return  hero.HeroSkinMaxLevel >= teamConf.limitParam;
            default: break;
        }
        return true;
    }

    void ShowLimitTips()
    {
        // Teams without a TeamConfig entry keep the current layout.
        if (!TeamConfig.dic.ContainsKey(UIData.TeamID)) return;
        TeamConfig teamConf = TeamConfig.dic[UIData.TeamID];
        // Any limitType above 0 shows the tip bar. The grid, the first viewport and the top-left
        // block then move and shrink to make room, and they return to their larger values when
        // there is no limit.
        bool showTip = teamConf.limitType > 0;
        Script.lblTipLabel.text = teamConf.text;
        Vector3 localPos = Script.HeroGridGrid.transform.parent.localPosition;
        localPos.y = showTip ? 90 : 125.3f;
        Script.lblTipLabel.enabled = UIData.CampID > 0;
        Script.HeroGridGrid.transform.parent.localPosition = localPos;

        Vector3 localScale = _viewports[0].transform.parent.localScale;
        localScale.y = showTip ? 328 : 368;
        _viewports[0].transform.parent.localScale = localScale;

        localPos = _viewports[0].transform.parent.localPosition;
        localPos.y = showTip ? -2 : 18;
        _viewports[0].transform.parent.localPosition = localPos;

        localPos = Script.TopLeftObj.transform.localPosition;
        localPos.y = showTip ? 111.3f : 154;
        Script.TopLeftObj.transform.localPosition = localPos;

        Script.lblTipLabel.enabled = showTip;
        Script.lblTipBgObj.SetActive(showTip);

        if (showTip)
        {
            // The clip range is centre x, centre y, width, height. With the tip shown, the visible
            // area is 300 high instead of 335 and sits lower.
            Script.HeroGridGrid.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(286, -90, 1136, 300);
        }
        else
        {
            Script.HeroGridGrid.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(286, -108, 1136, 335);
        }
    }

    //判断是否可以派遣 比如叛军规则是只有HP大于0是可以派遣的
    bool CanSelect(HeroProp hero)
    {
        // TeamID 9 is the id that ActiveFrameByCamp opens.
        if (UIData.TeamID == 9)
            return hero.CampHP > 0;
        if (UIData.IsBossTeam)
            return (App.Clock.LocalUTCMillis - hero.LastBossTime >= BossDataConfig.dic[0].reviveTime * 1000);

        return true;
    }

    void InitTab(int idx, UICheckbox cb)
    {
        UILabel lab = cb.GetComponentInChildren<UILabel>();
        cb.onStateChange = (state) =>
        {
            if (state)
            {
                _tabIdx = idx;
                if(m_bFirstChange)
                {
                    m_bFirstChange = false;
                }
                else
                    AudioMgr.PlaySE("common_change_filter");
                // Scrolls back to the top when the filter changes, because the grid contents
                // change.
                _dragPanel.ResetPosition();
            }
            lab.color = state ? new Color(1, 0.98f, 0.79f) : new Color(0.93f, 0.97f, 1);
            // The grid is rebuilt on every state change, whether the tab was checked or unchecked.
            RefreshHeroInBag();
        };
    }

    HeroIconScript GetHeroIconInBag(int idx)
    {
        // Reuses the icon at idx when one exists. Otherwise a new icon is created and appended, so
        // its index matches idx only when idx equals _objs.Count.
        if (_objs.Count > idx)
            return _objs[idx].GetComponent<HeroIconScript>();
        GameObject gameObj = App.UI.InsHeroIconTmp(Script.HeroGridGrid.transform, Script.HeroGridGrid.gameObject.layer);
        SysUtil.GetComponent<UIDragPanelContents>(gameObj).draggablePanel = _dragPanel;
        gameObj.name = idx.ToString("D4");
        _objs.Add(gameObj);
        return gameObj.GetComponent<HeroIconScript>();
    }

    public static void ActiveFrameByPVE(int pveID)
    {
        // Unknown stage ids are ignored. The team id comes from the stage config.
        if (!PVEConfig.dic.ContainsKey(pveID)) return;

        HallFrame.ActiveFrame(new TeamData(PVEConfig.dic[pveID].teamID, pveID, 0, 0), false);
    }
    public static void ActiveFrameByPVP(int rank)
    {
        // Arguments follow the TeamData order used in all these helpers: team id, PVE id, arena
        // rank, camp id.
        HallFrame.ActiveFrame(new TeamData(8, 0, rank, 0), false);
    }

    public static void ActiveFrameByDef()
    {
        HallFrame.ActiveFrame(new TeamData(7, 0, 0, 0), false);
    }
    public static void ActiveFrameByCamp(int campID)
    {
        HallFrame.ActiveFrame(new TeamData(9, 0, 0, campID), false);
    }

    public static void ActiveFrameByBoss()
    {
        HallFrame.ActiveFrame(new TeamData(10, 0, 0, 0), false);
    }


    #region HeroGrid
    void ClearObjs()
    {
        for (int i = 0; i < _objs.Count; i++)
        {
            UFRuntime.Destroy(_objs[i]);
        }
        _objs.Clear();
        // Its values are the grid icons just destroyed, so keeping them would let Update touch
        // destroyed objects.
        _bossReviveDic.Clear();
    }
    #endregion

    #region HeroSelect
    void ClearSelects()
    {
        foreach (HeroIconScript script in _selectDic.Values)
        {
            // Only the slot icons are destroyed here. _selectHeros keeps the chosen heroes so they
            // can be redrawn.
            UFRuntime.Destroy(script.gameObject);
        }
        _selectDic.Clear();
    }
    #endregion

    void InitSortedHeros()
    {
        _selectHeros.Clear();
        _sortedHeros.Clear();

        HeroProp hero = null;
        for (int i = 0; i < App.Prop.Heros.Count; i++)
        {
            hero = App.Prop.Heros[i];
            // Every hero enters the sorted list. Only heroes that are valid, selectable in this
            // mode and already saved in Team are preselected.
            AddSortedHero(hero);

            if (!IsValid(hero)) continue;
            if (!CanSelect(hero)) continue;
            if (Team != null && Team.HasHero(hero.UID))
            {
                AddSelectHero(hero);
            }
        }
    }

    void AddSelectHero(HeroProp hero)
    {
        int idx = 0;
        for (idx = 0; idx < _selectHeros.Count; idx++)
        {
            HeroProp target = _selectHeros[idx];
            // Keeps the selection ordered by rowType and then config id, both ascending. Equal
            // keys go after existing ones. For example, inserting (row 2, id 1) into [(1,5),
            // (2,3)] stops at index 1 and gives [(1,5), (2,1), (2,3)].
            if (hero.Conf.rowType < target.Conf.rowType) break;
            if (hero.Conf.rowType == target.Conf.rowType && hero.Conf.id < target.Conf.id) break;
        }

        _selectHeros.Insert(idx, hero);
    }

    void AddSortedHero(HeroProp hero)
    {
        int idx = 0;
        for (idx = 0; idx < _sortedHeros.Count; idx++)
        {
            HeroProp target = _sortedHeros[idx];
            // Sorts by level, then grade, then star, all descending, with ties placed after
            // existing heroes. For example, a level 30 hero goes before a level 28 one, and
            // between two level 30 heroes the higher grade comes first.
            if (hero.Level > target.Level) break;
            if (hero.Level == target.Level && hero.Grade > target.Grade) break;
            if (hero.Level == target.Level && hero.Grade == target.Grade && hero.Star > target.Star) break;
        }

        _sortedHeros.Insert(idx, hero);
    }

    void OnBattleStart(GameObject go)
    {
        UFResource.ClearUnusedResourceObject();
        // A fixed five-slot array. Slot i holds the UID of the i-th selected hero, and unused
        // slots stay 0.
        long[] uids = new long[5];
        bool avalid = false;
        for (int i = 0; i < 5; i++)
        {
            if (i < _selectHeros.Count)
            {
                if (UIData.CampID > 0)
                {
                    // In camp mode a hero with no CampHP keeps a 0 in its slot. The battle needs
                    // at least one nonzero UID.
                    if (_selectHeros[i].CampHP > 0)
                    {
                        uids[i] = _selectHeros[i].UID;
                        avalid = true;
                    }
                }
                else
                {
                    uids[i] = _selectHeros[i].UID;
                    avalid = true;
                }
            }
        }

        if (!avalid)
        {
            App.UI.ErrorMsg(TextConfig.dic[2516].value);
            return;
        }

        // Saves the lineup for this team id, except for boss battles.
        if (Team != null && !UIData.IsBossTeam)
        {
            App.RPC.Remote.heroTeams(Team.ID, uids);
        }
        if (SysConf.LOCAL_TEST)
        {
            // The local test path starts the battle straight from _selectHeros, including any
            // zero-HP camp heroes that were skipped in uids.
            BattleState batState = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
            List<UnitProp> tmp = new List<UnitProp>();
            tmp.AddRange(_selectHeros.ToArray());
            batState.StartBattle(UIData.PveID, tmp);
        }
        else
        {
            //网络请求，匹配战斗
            if (PVEConf != null)
            {
                // Each remote mode preloads the player's units where needed, sends its start
                // request and shows the connecting frame. A defence team matches none of these
                // branches, so only the save above is sent.
                PreLoaderMgr.LoadOwnUnit(uids);
                App.RPC.Remote.pveBattleStart(UIData.PveID, uids);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            }
            else if (UIData.ArenaChallengeRank > 0)
            {
                App.RPC.Remote.pvpBattleStart(uids, UIData.ArenaChallengeRank);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            }
            else if (UIData.CampID > 0)
            {
                PreLoaderMgr.LoadOwnUnit(uids);
                App.RPC.Remote.campBattleStart(UIData.CampID, uids);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            }
            else if (UIData.IsBossTeam)
            {
                // Set before the request is sent, so the flag is already true when the server
                // answers.
                BossFrame.IsConServToBattle = true;
                PreLoaderMgr.LoadOwnUnit(uids);
                App.UI.Active(FrameID.CONNECTING_FRAME);
                App.RPC.Remote.BossStartBattle(uids);
            }
        }
        _lockStart = true;
    }

}
