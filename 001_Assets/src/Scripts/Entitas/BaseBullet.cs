//***************************************************************
//	功能：子弹抽象类
//***************************************************************
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base bullet class. The constructor creates a GameObject with an Entity component and parents it.
/// Init starts loading the animations, and OnBomb runs the configured imp skills on the target.
/// Destroy releases the loaders and the GameObject. Subclasses override UpdateEx, OnBomb and the
/// load callbacks.
/// </summary>
internal class BaseBullet : IUpdate
{
    protected BulletConfig m_BulletConf;
    protected ImpUnitSkill m_ImpUnitSkill;
    /// <summary>
    /// Holds the imp skill most recently created by TriggerBulletSkill. Each configured id
    /// overwrites it, and Destroy clears it.
    /// </summary>
    protected ImpUnitSkill m_TriggerImpUnitSkill;
    protected BevUnit m_UnitTarget;

    /// <summary>
    /// Loader for the main animation. It is only created when resAniId exists in ResAniConfig.dic,
    /// so it can stay null.
    /// </summary>
    protected ResCollection m_BulletLoader;

    /// <summary>
    /// Loader for the attached animations. It is only created when bulletAttachResAniIds has
    /// entries.
    /// </summary>
    protected ResCollection m_BulletAttachLoader;

    protected Entity m_BulletEntity;

    public BaseBullet(BevUnit target,BulletConfig bulletConf, ImpUnitSkill skill)
    {
        m_UnitTarget = target;
        m_ImpUnitSkill = skill;

        m_BulletConf = bulletConf;

        //初始化子弹实体（子弹在单位下或是单独的），如果是单位下的，则验证在此不必对新位置进行坐标运算修正
        var bulletObj = new GameObject(skill.aUnitSkill.aSkillOwner.aFigureUnitCnf.id+":bullet");
        m_BulletEntity = bulletObj.AddComponent<Entity>();
        
        // The bullet goes under the battle root when resAniId has no config, when the config sets
        // noParent, or when there is no target. Otherwise it becomes a child of the target's
        // transform.
        if (!ResAniConfig.dic.ContainsKey(m_BulletConf.resAniId) 
            || ResAniConfig.dic[m_BulletConf.resAniId].noParent || m_UnitTarget==null)
        {
            m_BulletEntity.aParent = BattleApp.aBattleApp.transform;
            OtherUtil.NormalGameObj(m_BulletEntity.aObj);
        }
        else
        {
            m_BulletEntity.aParent = m_UnitTarget.aTrans;
            OtherUtil.NormalGameObj(m_BulletEntity.aObj);
            // The parent is the target's transform, so this anchor offset is applied as a local
            // position relative to the target.
            Vector2 mat = OtherUtil.GetUnitAnchorOffset(m_UnitTarget, m_BulletConf.anchorType);
            m_BulletEntity.aLocalPostion = new Vector3(mat.x, mat.y, 0);
        }
    }

    public Entity aEntity
    {
        get { return m_BulletEntity; }
    }

    public BulletConfig aBulletConf
    {
        get { return m_BulletConf; }
    }
    public ImpUnitSkill aImpUnitSkill
    {
        get { return m_ImpUnitSkill; }
    }
    public BevUnit aUnitTarget
    {
        get { return m_UnitTarget; }
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    public virtual void Init()
    {
        // Loading is asynchronous. Each loaded animation calls back with its index into the
        // loader's aAnis, and both loaders use the skill owner's skin index.
        if (ResAniConfig.dic.ContainsKey(m_BulletConf.resAniId))
        {
            m_BulletLoader = new ResCollection(OnAniLoaded, m_ImpUnitSkill.aUnitSkill.aSkillOwner.GetSkinIdx());
            m_BulletLoader.Init(m_BulletConf.resAniId);
        }

        // bulletAttachResAniIds is read without a null check, so the config must supply an array,
        // even an empty one.
        if (m_BulletConf.bulletAttachResAniIds.Length > 0)
        {
            m_BulletAttachLoader = new ResCollection(OnAniAttachLoaded, m_ImpUnitSkill.aUnitSkill.aSkillOwner.GetSkinIdx());
            m_BulletAttachLoader.Init(m_BulletConf.bulletAttachResAniIds);
        }
    }

    public virtual void UpdateEx()
    {

    }

    /// <summary>
    /// By default the only target is m_UnitTarget, which can be null.
    /// </summary>
    public virtual void OnBomb()
    {
        List<BevUnit> targets = new List<BevUnit>();
        targets.Add(m_UnitTarget);
        TriggerBulletSkill(targets);
    }

    /// <summary>
    /// Runs every imp skill id configured on the bullet against the given targets, and does nothing
    /// when impSkillIds is null. Each skill is created at the bullet's world position and then
    /// executed at that position in the owner's local space.
    /// </summary>
    public void TriggerBulletSkill(List<BevUnit> targets)
    {
        if(m_BulletConf.impSkillIds != null)
        {
            foreach (int impSkillId in m_BulletConf.impSkillIds)
            {
                OtherUtil.CheckCollectionContain(ImpSkillConfig.dic, impSkillId);
                //若是配置在子弹上的ImpSkill是非指向性的，则需要除去原先的目标
                List<BevUnit> refuseTargets = null;
                // When the firing imp skill sets exceptTargets, its own targets are passed as the
                // list to exclude.
                if (m_ImpUnitSkill.aImpSkillCnf.exceptTargets)
                {
                    refuseTargets = m_ImpUnitSkill.aSkillTargets; 
                }

                m_TriggerImpUnitSkill = Factory.CreateTriggerImpSkill(m_ImpUnitSkill.aUnitSkill, ImpSkillConfig.dic[impSkillId],
                    m_BulletEntity.aPostion, targets, refuseTargets);
                //子弹上触发的impskill左边是用在单位身上的，坐标需要修复（world To Local）
                Vector2 pos = ((Vector2)m_ImpUnitSkill.aUnitSkill.aSkillOwner.aAniTrans.transform.worldToLocalMatrix.MultiplyPoint(m_BulletEntity.aPostion));
                m_TriggerImpUnitSkill.Execute(pos);
            }
        }
        
    }

    /// <summary>
    /// Returns without an effect when the target cannot be hurt by this skill or when beHitId is
    /// missing from BeHitConfig. The created BeHit is not kept.
    /// </summary>
    public void CreateBeHit( BevUnit target, Vector2 pos)
    { 
        //检测可不可以创建碰到特效
        if (!UnitBrainAssist.CheckReceiveHurt(target, m_ImpUnitSkill.aUnitSkill))
        {
            return;
        }

       if (!BeHitConfig.dic.ContainsKey(m_BulletConf.beHitId))
       {
           return;
       }

       BeHit beHit = Factory.CreateBeHit(target, BeHitConfig.dic[m_BulletConf.beHitId], (Vector3)pos, m_ImpUnitSkill.aUnitSkill.aSkillOwner);
    }

    /// <summary>
    /// Releases the main loader and the GameObject, then clears the references, then releases the
    /// attach loader. Once m_BulletEntity is null, load callbacks that arrive late return early
    /// through OnLoadedCheckResInValid. Methods that read m_ImpUnitSkill should not run after this.
    /// </summary>
    public virtual void Destroy()
    {
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Destroy();
        }

        // Unity's bool conversion on aObj is false for a GameObject that was already destroyed, so
        // it is not destroyed twice.
        if(null != m_BulletEntity && null != m_BulletEntity.aObj)
        {
            GameObject.Destroy(m_BulletEntity.aObj);
        }

        m_BulletLoader = null;
        m_ImpUnitSkill = null;
        m_TriggerImpUnitSkill = null;
        m_UnitTarget = null;
        m_BulletEntity = null;

        

        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Destroy();
            m_BulletAttachLoader = null;
        }
        
    }

    /// <summary>
    /// Skips a bullet that is already destroyed. Otherwise it places the animation on the bullet
    /// and plays the aniName from the config.
    /// </summary>
    protected virtual void OnAniLoaded(int confIdx)
    {
        if (OnLoadedCheckResInValid()) return;
        SetAniTrans(m_BulletLoader.aAnis[confIdx], ResAniConfig.dic[m_BulletConf.resAniId], m_BulletLoader);
        m_BulletLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_BulletConf.resAniId].aniName);
    }

    protected virtual void OnAniAttachLoaded(int confIdx)
    {
        if (OnLoadedCheckResInValid()) return;
        SetAniTrans(m_BulletAttachLoader.aAnis[confIdx], ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[confIdx]], m_BulletAttachLoader);
        m_BulletAttachLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[confIdx]].aniName);
    }

    /// <summary>
    /// 默认情况下把特效相对于子弹的位置做一定的偏移
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="resConf"></param>
    /// <param name="loader"></param>
    protected void SetAniTrans(ResLoader.GameAnimation entity, ResAniConfig resConf, ResCollection loader)
    {
        // Passes the skill owner's facing, the bullet transform and the bullet's world position to
        // the loader's SetTrans.
        UnitLeftOrRight lor = m_ImpUnitSkill.aUnitSkill.aSkillOwner.aUnitAttribute.aUnitOrientation;
        loader.SetTrans(resConf,
                        m_BulletEntity.aTrans, m_BulletEntity.aPostion,
                        lor, entity, 0.0f);
    }

    /// <summary>
    /// Ani加载渲染，验证这一帧此子弹是否已被销毁，是则返回True，否则返回false
    /// </summary>
    /// <returns></returns>
    private bool OnLoadedCheckResInValid()
    {
        // Counts both a null entity and a destroyed GameObject as invalid.
        if(null == m_BulletEntity || !m_BulletEntity.aObj)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 暂停rt资源加载
    /// </summary>
    public void Pause()
    {
        // Pause and Resume forward only to the loaders that exist.
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Pause();
        }
        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Pause();
        }
    }

    /// <summary>
    /// 继续rt资源加载
    /// </summary>
    public void Resume()
    {
        if (m_BulletLoader != null)
        {
            m_BulletLoader.Resume();
        }
        if (m_BulletAttachLoader != null)
        {
            m_BulletAttachLoader.Resume();
        }
    }
}
