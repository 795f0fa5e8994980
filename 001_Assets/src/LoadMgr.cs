/*
 * Preloads the animation resources a battle needs before it starts, then feeds skill effect
 * animations in over time. The Load*Unit methods turn heroes, PVE wave monsters or hero configs
 * into figure and skin indexes and pass them to ReqFigure. ReqFigure tracks outstanding own-side
 * and enemy-side loads in two static counters, and each finished load lowers its side's counter.
 * When both counters reach zero, OnLoaded runs the battle start action that EnterBattle stored.
 * Separately, LoadEffect walks each unit's skills into a queue of resource ids, and a repeating
 * timer pops one id per tick, holding further ticks while an effect load is in flight. All state
 * is static and shared across calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;

class PreLoaderMgr
{
    static System.Action m_StartBattleAction;

    /// <summary>
    /// True only when no own or enemy figure load is outstanding; it is also true before any load
    /// has been requested, since both counters start at zero.
    /// </summary>
    public static bool aLoaded { get { return m_OwnFigureCount == 0 && m_EnemyFigureCount == 0; } }
    /// <summary>
    /// Counts of figure loads still awaited per side; set to the request size by the Load*Unit
    /// methods and lowered once for each finished or unusable figure.
    /// </summary>
    static int m_OwnFigureCount = 0;
    static int m_EnemyFigureCount = 0;

    /// <summary>
    /// Unknown hero UIDs are not loaded: the counter drops at once and their slot keeps figure ID
    /// 0, which ReqFigure skips without touching the counter again. Example: 3 UIDs with one
    /// missing gives a counter of 2 and two real requests.
    /// </summary>
    public static void LoadOwnUnit(long[] heroUids, Action loadedCallback = null)
    {
        m_OwnFigureCount = heroUids.Length;
        int[] figureIDs = new int[m_OwnFigureCount];
        int[] skinIdxs = new int[m_OwnFigureCount];
        for (int count = 0; count < heroUids.Length; count++)
        {
            HeroProp prop = App.Prop.GetHeroByUID(heroUids[count]);
            if (prop == null)
            {
                m_OwnFigureCount--;
            }
            else
            {
                figureIDs[count] = prop.FigureID;
                skinIdxs[count] = prop.SkinIdx;
            }
        }
        ReqFigure(figureIDs, skinIdxs, UnitPropType.Hero, loadedCallback);
    }

    private static Timer m_ResLoadTimer;         //预加载资源Timer
    private static Queue<ChunkResId> m_ResIdList = new Queue<ChunkResId>();    //资源队列
    /// <summary>
    /// 预加载资源队列计时器
    /// </summary>
    private static bool m_LockTimer = false;
    /// <summary>
    /// Cap on distinct effect names loaded per LoadEffect run; once the loaded name list grows past
    /// it the queue is cleared, e.g. with a cap of 5 the sixth loaded name empties the queue.
    /// </summary>
    private static int m_MaxEffectCount = 0;

    /// <summary>
    /// Names of effect animations already requested through the queue, used to skip repeats;
    /// cleared when the stored battle start action runs.
    /// </summary>
    private static List<string> m_ResNameList = new List<string>();

 
    /// <summary>
    /// Wave 1 and wave 2 pick their own monster lists; any other wave number falls through to wave
    /// 3. Monsters always use skin index 0.
    /// </summary>
    public static void LoadEnemyUnit(int pveId, int wave = 1, Action loadedCallback = null)
    {
        int[] monsterIds = null;
        if (wave == 1)
        {
            monsterIds = PVEConfig.dic[pveId].wave1;
        }
        else if (wave == 2)
        {
            monsterIds = PVEConfig.dic[pveId].wave2;
        }
        else
        {
            monsterIds = PVEConfig.dic[pveId].wave3;
        }

        m_EnemyFigureCount = monsterIds.Length;
        int[] figureIDs = new int[m_EnemyFigureCount];
        int[] skinIdxs = new int[m_EnemyFigureCount];
        for (int count = 0; count < monsterIds.Length; count++)
        {
            figureIDs[count] = MonsterConfig.dic[monsterIds[count]].figureID;
            skinIdxs[count] = 0;
        }
        ReqFigure(figureIDs, skinIdxs, UnitPropType.Enemy, loadedCallback);
    }

    /// <summary>
    /// The given config ids count against the hero counter when the type is Hero, and against the
    /// enemy counter for any other type.
    /// </summary>
    public static void LoadUnit(int[] heroIds, UnitPropType unitType, Action loadedCallback = null)
    {
        int[] figureIDs = null;
        int[] skinIdxs = null;

        if (unitType == UnitPropType.Hero)
        {
            m_OwnFigureCount = heroIds.Length;
            figureIDs = new int[m_OwnFigureCount];
            skinIdxs = new int[m_OwnFigureCount];
        }
        else
        {
            m_EnemyFigureCount = heroIds.Length;
            figureIDs = new int[m_EnemyFigureCount];
            skinIdxs = new int[m_EnemyFigureCount];
        }
        for (int count = 0; count < heroIds.Length; count++)
        {
            figureIDs[count] = HeroConfig.dic[heroIds[count]].figureID;
            skinIdxs[count] = 0;
        }
        ReqFigure(figureIDs, skinIdxs, unitType, loadedCallback);
    }

    public void LoadScene(int sceneId, Action loadedCallback)
    {
    }

    /// <summary>
    /// Rebuilds the queue from scratch, then replaces any running queue timer with a repeating one
    /// that calls Dequeue every loadRate, so a second call restarts loading instead of adding a
    /// second timer.
    /// </summary>
    public static void LoadEffect(List<UnitProp> list, float loadRate, int maxEffectCount)
    {
        m_ResIdList.Clear();
        m_MaxEffectCount = maxEffectCount;
        CheckSkillEffectAniRes(list);
        NormalEvent normalEvent = new NormalEvent();
        normalEvent.CallbackEvent = Dequeue;
        App.aTimer.RemoveTimerImmediately(m_ResLoadTimer);
        m_ResLoadTimer = App.aTimer.AddTimer(loadRate, normalEvent, TimerType.Repeat, false);
    }

    /// <summary>
    /// Each callback lowers the counter of the side named by unitType. All callbacks from one call
    /// share the captured loadedCallback, which is set to null after it runs so it cannot fire
    /// twice.
    /// </summary>
    public static void ReqFigure(int[] figureIds, int[] skinIdxs, UnitPropType unitType, Action loadedCallback)
    {
        for (int count = 0; count < figureIds.Length; count++)
        {
            // A zero ID marks a slot LoadOwnUnit already removed from the count, so it is passed
            // over silently.
            if (figureIds[count] == 0)
            {
                continue;
            }
            // Figures missing from the config still lower the counter, so the side can still reach
            // zero.
            if (!FigureUnitConfig.dic.ContainsKey(figureIds[count]))
            {
                Logger.LogError("the dic not contain th key figureId:" + figureIds[count]);
                if (unitType == UnitPropType.Hero)
                {
                    m_OwnFigureCount--;
                }
                else
                {
                    m_EnemyFigureCount--;
                }
                continue;
            }
            // The skin index picks which entry of the figure's collection names is preloaded.
            ResManager.ReqPreLoadedAnimation(FigureUnitConfig.dic[figureIds[count]].unitCollectionName[skinIdxs[count]],
                    () =>
                    {
                        bool isLoaded = false;
                        if (unitType == UnitPropType.Hero)
                        {
                            m_OwnFigureCount--;
                            isLoaded = m_OwnFigureCount == 0 ? true : false;
                        }
                        else
                        {
                            m_EnemyFigureCount--;
                            isLoaded = m_EnemyFigureCount == 0 ? true : false;
                        }
                        Logger.LogMsg("m_EnemyFigureCount:"+ m_EnemyFigureCount+"    m_OwnFigureCount:"+ m_OwnFigureCount);
                        // Only the callback that brings its side's counter to zero gets here;
                        // OnLoaded then also checks the other side.
                        if (isLoaded)
                        {
                            if (loadedCallback != null)
                            {
                                loadedCallback();
                                loadedCallback = null;
                            }
                            OnLoaded();
                        }
                    });
        }
    }

    /// <summary>
    /// Runs the pending battle start action at most once, after both sides have finished, and hides
    /// the connecting frame first.
    /// </summary>
    static void OnLoaded()
    {
        if (!aLoaded)
        {
            return;
        }

        if (m_StartBattleAction != null)
        {
            m_ResNameList.Clear();
            App.UI.DeActive(FrameID.CONNECTING_FRAME);
            m_StartBattleAction();
            m_StartBattleAction = null;
        }
    }

    public static void Reslease()
    {
        ResManager.ReleasePreLoadedAniObj();
    }

    /// <summary>
    /// Runs the callback at once if everything is loaded, otherwise stores it for OnLoaded. Only
    /// one callback is kept, so a later call made before loading ends replaces an earlier one.
    /// </summary>
    public static void EnterBattle(Action callback)
    {
        if (aLoaded)
        {
            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            m_StartBattleAction = callback;
        }

    }

    #region 预加载资源队列
    /// <summary>
    /// Called on each timer tick. While an FX load holds the lock the tick does nothing, and an
    /// empty queue stops the timer. Ids unknown to ResAniConfig are dropped and the next one is
    /// tried at once, recursing until a request starts or the queue runs out.
    /// </summary>
    private static void Dequeue()
    {
        if (m_LockTimer)
        {
            return;
        }

        if (m_ResIdList.Count == 0)
        {
            App.aTimer.RemoveTimerLater(m_ResLoadTimer);
            return;
        }
        ChunkResId id = m_ResIdList.Dequeue();
        if (ResAniConfig.dic.ContainsKey(id.ResId))
        {
            ReqResAni(id);
        }
        else
        {
            Dequeue();
        }
    }

    //队列里面内容加载
    static void ReqResAni(ChunkResId chunk)
    {
        ResAniConfig config = ResAniConfig.dic[chunk.ResId];

        // Falls back to the first entry when the skin has no name of its own, e.g. two names and
        // skin index 3 gives the name at index 0; the type below uses the same rule.
        string aniResName = config.aniResName.Length > chunk.SkinIdx ? config.aniResName[chunk.SkinIdx] : config.aniResName[0];

        // Names already requested and empty names are skipped, moving straight on to the next
        // queued id.
        if (m_ResNameList.Contains(aniResName) || aniResName == string.Empty)
        {
            Dequeue();
            return;
        }

        SkillResType resType = (SkillResType)(config.aniResType.Length > chunk.SkinIdx ? config.aniResType[chunk.SkinIdx] : config.aniResType[0]);
        switch (resType)
        {
            case SkillResType.FxAni:
                // The lock holds later ticks until this load's callback runs, so only one FX
                // request is in flight at a time.
                m_LockTimer = true;
                ResManager.ReqFXGameObjectAnimation(aniResName, obj =>
                {
                    m_LockTimer = false;
                    m_ResNameList.Add(aniResName);

                    // Clearing the queue makes the next tick find it empty and remove the timer.
                    if (m_ResNameList.Count > m_MaxEffectCount)
                    {
                        m_ResIdList.Clear();
                        return;
                    }
                });
                break;
            case SkillResType.Tk2dAni:
            // These types are not loaded here; the next id is taken immediately.
            case SkillResType.Tk2dColl:
              
                Dequeue();
                return;
        }
    }
    #endregion
    #region 队列内容判断
    /// <summary>
    /// Works per unit. Each skill on the unit's figure that it has at a level above zero adds its
    /// own effect ids, then the bullets, hit effects and buffs of each linked imp skill. Every id
    /// is paired with the unit's skin index.
    /// </summary>
    private static void CheckSkillEffectAniRes(List<UnitProp> list)
    {
        foreach (UnitProp prop in list)
        {
            foreach (int skillId in FigureUnitConfig.dic[prop.FigureID].skillIds)
            {
                SkillConfig skill = SkillConfig.dic[skillId];
                int lv = prop.GetSkillLv(skill.id);
                if (lv == 0)
                {
                    continue;
                }
                foreach (int effectResAniId in skill.effectResAniIds)
                {
                    ChunkResId cId = new ChunkResId(effectResAniId, prop.SkinIdx);
                    // Contains keeps an id and skin pair from being queued twice through this
                    // path. The bullet and buff paths below enqueue without this check, and
                    // ReqResAni later skips names already loaded.
                    if (!m_ResIdList.Contains(cId))
                    {
                        m_ResIdList.Enqueue(cId);
                    }
                   
                }
                foreach (int impSkillId in skill.impSkillIds)
                {
                    CheckBulletAniRes(ImpSkillConfig.dic[impSkillId], prop);
                    foreach (int beId in ImpSkillConfig.dic[impSkillId].beHitIds)
                    {
                        CheckHeHitAniRes(BeHitConfig.dic[beId], prop);
                    }
                    CheckBuffAniRes(ImpSkillConfig.dic[impSkillId], prop);
                }
            }
        }
    }

    static void CheckHeHitAniRes(BeHitConfig conf, UnitProp prop)
    {
        foreach (int resAniId in conf.resAniIds)
        {
            ChunkResId cId = new ChunkResId(resAniId, prop.SkinIdx);
            if (!m_ResIdList.Contains(cId))
            {
                m_ResIdList.Enqueue(cId);
            }
        }
    }

    static void CheckBulletAniRes(ImpSkillConfig conf, UnitProp prop)
    {
        foreach (int bulletId in conf.bulletIds)
        {
            BulletConfig bConf = BulletConfig.dic[bulletId];
            // A bullet whose hit config is missing is skipped whole, including its own and
            // attached animations.
            if (!BeHitConfig.dic.ContainsKey(bConf.beHitId))
            {
                continue;
            }
            CheckHeHitAniRes(BeHitConfig.dic[bConf.beHitId], prop);
            ChunkResId cId = new ChunkResId(bConf.resAniId, prop.SkinIdx);
            // The bullet's own id is queued only if ResAniConfig knows it; attached ids are queued
            // as they are, and Dequeue drops any the config lacks.
            if (ResAniConfig.dic.ContainsKey(bConf.resAniId))
            {
                m_ResIdList.Enqueue(cId);
            }

            foreach (int resId in bConf.bulletAttachResAniIds)
            {
                cId = new ChunkResId(resId, prop.SkinIdx);
                m_ResIdList.Enqueue(cId);
            }
        }
    }

    static void CheckBuffAniRes(ImpSkillConfig conf, UnitProp prop)
    {

        foreach (int buffId in conf.buffIds)
        {

            BuffConfig bConf = BuffConfig.dic[buffId];
            // As with bullets, a buff without a known hit config contributes nothing.
            if (!BeHitConfig.dic.ContainsKey(bConf.beHitId))
            {
                continue;
            }
            CheckHeHitAniRes(BeHitConfig.dic[bConf.beHitId], prop);

            foreach (int resId in bConf.resAniIds)
            {
                var cId = new ChunkResId(resId, prop.SkinIdx);
                m_ResIdList.Enqueue(cId);
            }
        }
    }

    #endregion
}
