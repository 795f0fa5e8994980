/*
 * Preloads the animation and effect resources that the heroes of a demo battle need, then loads
 * them through a small pool that is refilled every frame. PreLoadBattle walks the config tables
 * from the battle, through both robot teams and each hero, to that hero's skills, and then
 * recursively through impSkills, bullets, buffs and be-hit entries. Each resource ID found along
 * the way is collected once and turned into a LoadItem in a static queue. Start queues battle 1
 * and marks loading as started. Update then keeps up to 10 items loading at a time until both the
 * queue and the pool are empty, and logs the elapsed time once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using dalmetor;
using System.IO;


/// <summary>
/// manage first battle
/// </summary>
public class FirstBattlePrepareMgr
{
    /// <summary>
    /// Upper bound on the number of items whose loads are in flight at the same time.
    /// </summary>
    const int MAX_LOAD_COUNT = 10;

    public void Start()
    {
        // 1 is the first battle's config ID
        PreLoadBattle(1);
        // Items are queued before StartLoadRes logs the queue count, so the logged count includes
        // this battle's items.
        StartLoadRes();
    }

    public void Update()
    {
        if (!m_startLoad)
        {
            return;
        }

        // Once completion has been logged, Update stops doing any work. Items pushed later through
        // PushLoadItem are not loaded by this instance.
        if (m_allLoad)
        {
            return;
        }

        if (IsAllLoaded())
        {
            if (!m_allLoad)
            {
                m_allLoad = true;
                var cost = DateTime.Now - m_startLoadTick;
                Debug.LogError("Total cost Time:" + cost.TotalMilliseconds);
            }
        }
        else
        {
            // The index only advances when nothing is removed, because RemoveAt shifts the next
            // item into the same slot.
            int i = 0;
            while (i < m_loadPool.Count)
            {
                var item = m_loadPool[i];

                if (item.IsLoaded)
                {
                    m_loadPool.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // The pool is topped up from the front of the queue. For example, if 3 items are still
            // loading and 20 are queued, 7 more start this frame and 13 remain queued.
            while (m_loadPool.Count < MAX_LOAD_COUNT)
            {
                if (s_tobeLoadList.Count > 0)
                {
                    var tobeLoad = s_tobeLoadList[0];
                    tobeLoad.StartLoad();
                    m_loadPool.Add(tobeLoad);
                    s_tobeLoadList.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
        }
    }

    public bool IsStart() { return m_startLoad; }

    void StartLoadRes()
    {
        if (m_startLoad)
        {
            return;
        }

        m_startLoad = true;
        m_startLoadTick = DateTime.Now;
        // LogError is used to report counts and timings, not errors.
        Debug.LogError("StartLoad count:" + s_tobeLoadList.Count);
    }

    public bool IsAllLoaded()
    {
        // An item whose completion callback never runs stays in the pool, so this check keeps
        // returning false.
        return m_startLoad && s_tobeLoadList.Count == 0 && m_loadPool.Count == 0;
    }

    /// <summary>
    /// The queue is static, so items pushed here are shared by every instance and are loaded by
    /// whichever instance is updating.
    /// </summary>
    public static void PushLoadItem(LoadItem item)
    {
        s_tobeLoadList.Add(item);
    }

    public static void PreLoadBattle(int demoBattleID)
    {
        // Heroes from both teams are queued. A hero that appears on both teams, or more than once,
        // is queued once per appearance, because de-duplication happens only per hero.
        var demoBattleConfig = DemoBattleConfig.dic[demoBattleID];

        var lRobotConfig = ArenaRobotConfig.dic[demoBattleConfig.leftRobotTeam];
        var rRobotConfig = ArenaRobotConfig.dic[demoBattleConfig.RightRobotTeam];

        for (int i = 0; i < lRobotConfig.robots.Length; ++i)
        {
            var robotConfig = RobotConfig.dic[lRobotConfig.robots[i]];
            PreLoadHero(robotConfig.heroID);
        }

        for (int i = 0; i < rRobotConfig.robots.Length; ++i)
        {
            var robotConfig = RobotConfig.dic[rRobotConfig.robots[i]];
            PreLoadHero(robotConfig.heroID);
        }
    }

    static void PreLoadHero(int heroID)
    {
        // A resType of 0 queues a TK2D collection, and a resType of 1 queues a SmoothMove
        // animation. Any other value queues no body animation, but skill resources are still
        // collected.
        var heroConfig = HeroConfig.dic[heroID];
        var figureConfig = FigureUnitConfig.dic[heroConfig.figureID];

        if (figureConfig.resType == 0)
        {
            //collection need preload, we don't need gameobject
            var aniItem = new LoadItem(figureConfig.unitCollectionName[0], LoadItem.ResType.Animation_TK2d);
            s_tobeLoadList.Add(aniItem);
        }
        else if (figureConfig.resType == 1)
        {
            //ani
            var aniItem = new LoadItem(figureConfig.unitCollectionName[0], LoadItem.ResType.Animation_SM);
            s_tobeLoadList.Add(aniItem);
        }

        // The main skill comes first, followed by the other skills. All of them feed one
        // dictionary, so a resource that several skills share is queued once for this hero.
        List<int> skillIDList = new List<int>();
        skillIDList.Add(heroConfig.mainSkillID);
        foreach (var otherSkillID in heroConfig.otherSkillIDs)
        {
            skillIDList.Add(otherSkillID);
        }

        // Only the keys of this dictionary matter: they act as a set of resource IDs. The value is
        // always 1.
        var resAniConfigDic = new Dictionary<int, int>();
        foreach (var skillID in skillIDList)
        {
            GetReferenceResIDsFromSkillConfig(skillID, resAniConfigDic);
        }

        foreach (var resID in resAniConfigDic.Keys)
        {
            // IDs missing from ResAniConfig are skipped silently.
            if (!ResAniConfig.dic.ContainsKey(resID))
            {
                continue;
            }

            var resAniConfig = ResAniConfig.dic[resID];

            //fx
            if (resAniConfig.aniResType[0] == 1)
            {
                var item = new LoadItem(resAniConfig.aniResName[0], LoadItem.ResType.FX);
                s_tobeLoadList.Add(item);
            }
            //collection
            else if (resAniConfig.aniResType[0] == 2)
            {
                var item = new LoadItem(resAniConfig.aniResName[0], LoadItem.ResType.Animation_TK2d);
                s_tobeLoadList.Add(item);
            }
        }
    }

    static void GetReferenceResIDsFromSkillConfig(int skillID, Dictionary<int, int> resAniConfigDic)
    {
        // Each GetReferenceResIDsFrom method returns early when its ID is absent from its table,
        // so missing or placeholder IDs simply contribute nothing.
        if (!SkillConfig.dic.ContainsKey(skillID))
        {
            return;
        }

        var skillConfig = SkillConfig.dic[skillID];
        foreach (var resAni in skillConfig.effectResAniIds)
        {
            PushToResConfDic(resAni, resAniConfigDic);
        }

        // A skill reaches its impSkills here, and impSkills fan out into bullets, buffs and
        // be-hits. Bullets and buffs can point back to impSkills, so the walk is mutually
        // recursive.
        foreach (var impSkillID in skillConfig.impSkillIds)
        {
            GetReferenceResIDsFromImplSkillConfig(impSkillID, resAniConfigDic);
        }
    }

    static void GetReferenceResIDsFromImplSkillConfig(int implSkillID, Dictionary<int, int> resAniConfigDic)
    {
        if (!ImpSkillConfig.dic.ContainsKey(implSkillID))
        {
            return;
        }

        var impSkillConfig = ImpSkillConfig.dic[implSkillID];

        foreach (var bullet in impSkillConfig.bulletIds)
        {
            GetReferenceResIDsFromBulletConfig(bullet, resAniConfigDic);
        }

        foreach (var buff in impSkillConfig.buffIds)
        {
            GetReferenceResIDsFromBuffConfig(buff, resAniConfigDic);
        }

        foreach (var beHit in impSkillConfig.beHitIds)
        {
            GetReferenceResIDsFromBehitConfig(beHit, resAniConfigDic);
        }
    }

    /// <summary>
    /// A buff contributes its own resources, a single be-hit and a single bullet, and then recurses
    /// into its impSkills.
    /// </summary>
    static void GetReferenceResIDsFromBuffConfig(int buffID, Dictionary<int, int> resAniConfigDic)
    {
        if (!BuffConfig.dic.ContainsKey(buffID))
        {
            return;
        }

        var buffConfig = BuffConfig.dic[buffID];
        foreach (var resAni in buffConfig.resAniIds)
        {
            PushToResConfDic(resAni, resAniConfigDic);
        }

        GetReferenceResIDsFromBehitConfig(buffConfig.beHitId, resAniConfigDic);
        GetReferenceResIDsFromBulletConfig(buffConfig.bulletId, resAniConfigDic);

        foreach (var impSkill in buffConfig.impSkillIds)
        {
            GetReferenceResIDsFromImplSkillConfig(impSkill, resAniConfigDic);
        }
    }

    static void GetReferenceResIDsFromBehitConfig(int beHitID, Dictionary<int, int> resAniConfigDic)
    {
        if (!BeHitConfig.dic.ContainsKey(beHitID))
        {
            return;
        }

        var beHitConfig = BeHitConfig.dic[beHitID];
        foreach (var resAni in beHitConfig.resAniIds)
        {
            PushToResConfDic(resAni, resAniConfigDic);
        }
    }

    /// <summary>
    /// A bullet contributes its main resource, the resources attached to it and its be-hit, and
    /// then recurses into its impSkills.
    /// </summary>
    static void GetReferenceResIDsFromBulletConfig(int bulletID, Dictionary<int, int> resAniConfigDic)
    {
        if (!BulletConfig.dic.ContainsKey(bulletID))
        {
            return;
        }

        var bulletConfig = BulletConfig.dic[bulletID];
        PushToResConfDic(bulletConfig.resAniId, resAniConfigDic);
        GetReferenceResIDsFromBehitConfig(bulletConfig.beHitId, resAniConfigDic);

        foreach(var resAniBullet in bulletConfig.bulletAttachResAniIds)
        {
            PushToResConfDic(resAniBullet, resAniConfigDic);
        }

        foreach (var impSkill in bulletConfig.impSkillIds)
        {
            GetReferenceResIDsFromImplSkillConfig(impSkill, resAniConfigDic);
        }
    }

    /// <summary>
    /// Adds the ID only if it is new, which keeps each resource ID to at most one LoadItem per
    /// hero.
    /// </summary>
    static void PushToResConfDic(int resID, Dictionary<int, int> resAniConfigDic)
    {
        if (resAniConfigDic.ContainsKey(resID))
        {
            return;
        }

        resAniConfigDic.Add(resID, 1);
    }

    /// <summary>
    /// A single queued resource. StartLoad begins an asynchronous load, and the completion callback
    /// sets IsLoaded and records the elapsed milliseconds.
    /// </summary>
    public class LoadItem
    {
        public enum ResType
        {
            Animation_SM,
            Animation_TK2d,
            FX,
        }

        public LoadItem(string path, ResType type)
        {
            m_path = path;
            m_type = type;
        }

        public bool IsLoaded { get { return m_isLoaded; } }
        public string Path { get { return m_path; } }
        public double CostTick { get { return m_loadCostTick; } }

        public void StartLoad()
        {
            m_loadTime = DateTime.Now;

            // Both animation kinds share one path and differ only in the library type passed to
            // the factory.
            if (m_type == ResType.Animation_SM || m_type == ResType.Animation_TK2d)
            {
                var libType = m_type == ResType.Animation_TK2d ? LibraryType.TK2D : LibraryType.SmoothMove2D;
                var anim = dalmetorFactory.Get().CreateAnimator<dalmetorAnimator>(m_path, LayerMgr.TK_UNIT, libType);
                anim.Load(m_path, () =>
                {
                    // The temporary animator is destroyed as soon as its load completes. Only the
                    // fact that the load finished is kept.
                    anim.Destroy();
                    m_isLoaded = true;
                    m_loadCostTick = (DateTime.Now - m_loadTime).TotalMilliseconds;
                });
            }
            else if (m_type == ResType.FX)
            {
                ResManager.ReqFXGameObjectAnimation(m_path, (obj) =>
                {
                    // The FX object is instantiated and destroyed at once. As with animations,
                    // only the completion is recorded.
                    var fx = UnityFramework.Runtime.UFRuntime.Instantiate(obj, true);
                    UnityFramework.Runtime.UFRuntime.Destroy(fx);
                    m_isLoaded = true;
                    m_loadCostTick = (DateTime.Now - m_loadTime).TotalMilliseconds;
                });
            }
        }

        private string m_path;
        private bool m_isLoaded;
        private ResType m_type;
        private DateTime m_loadTime;
        /// <summary>
        /// Holds milliseconds despite its name, and stays at -1 until the load completes.
        /// </summary>
        private double m_loadCostTick = -1;
    }

    bool m_startLoad;
    bool m_allLoad;
    DateTime m_startLoadTick;

    /// <summary>
    /// Holds items whose loads are in flight. This list is per instance, unlike the static queue.
    /// </summary>
    List<LoadItem> m_loadPool = new List<LoadItem>();
    static List<LoadItem> s_tobeLoadList = new List<LoadItem>();
}
