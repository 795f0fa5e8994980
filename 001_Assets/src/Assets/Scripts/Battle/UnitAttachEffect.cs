/*
 * Builds and drives the effect layer attached to one battle unit. The constructor creates a child
 * object under the unit's transform to hold the effects. Init picks the effect resource ids from
 * the battle config, rescales boss units and starts a ResCollection load whose per-item callback
 * places each loaded animation under that child object. The first loaded animation serves as the
 * skill circle, which ActiveSkillCircle shows or hides. Pause, Resume and Destroy forward to the
 * loader only when it exists, so they do nothing before Init.
 */
using System;
using UnityEngine;

class UnitAttachEffect
{
    private BevUnit m_BevUnit;
    private GameObject m_SkillCoreRes;
    /// <summary>
    /// Holds the config list until Init replaces it with the filtered list, so the callback's
    /// indices match the array given to the loader.
    /// </summary>
    private int[] m_ResIds;                         //技能资源
    private ResCollection m_FootEffectResLoader;      //英雄脚下效果资源加载器
    
    public UnitAttachEffect(BevUnit unit)
    {
        m_BevUnit = unit;

        // 角色特效节点
        m_SkillCoreRes = new GameObject("skillResCore");
        m_SkillCoreRes.transform.parent = m_BevUnit.aTrans;
        //正常化坐标系
        OtherUtil.NormalGameObj(m_SkillCoreRes);
    }

    public GameObject aSkillResCore 
    {
        get
        {
            return m_SkillCoreRes;
        }
    }

    public GameObject aSkillCircleObj
    {
        get 
        {
            // Null until Init has created the loader.
            if (m_FootEffectResLoader == null)
                return null;
            if (m_FootEffectResLoader.aAnis != null && m_FootEffectResLoader.aAnis.Length > 0)
                return m_FootEffectResLoader.aAnis[0].aObj;
            return null;
        }
    }

    /// <summary>
    /// 脚下效果资源的加载监听
    /// </summary>
    /// <param name="confIdx"></param>
    private void OnTk2dAniLoaded(int confIdx)
    {
        // confIdx is a position in the filtered m_ResIds, not in the config list, because Init
        // gives the loader that same filtered array.
        ResAniConfig conf = ResAniConfig.dic[m_ResIds[confIdx]];

        m_FootEffectResLoader.SetTrans(conf, m_SkillCoreRes.transform, m_BevUnit.aPostion, m_BevUnit.aUnitAttribute.aUnitOrientation, m_FootEffectResLoader.aAnis[confIdx], m_BevUnit.aPostion.y);
        
        // Only the animation at index 1 starts playing on load; the others are only positioned.
        // For a non-boss this is the second id left after filtering.
        if(confIdx == 1)
        {
            m_FootEffectResLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_ResIds[confIdx]].aniName);
        }
    }

    public void Init()
    {
        int[] t_listResid;
        m_ResIds = BattleInitConfig.dic[0].unitEffects;
        if (m_BevUnit.aUnitAttribute.aIsBoss)
        {
            // A boss is scaled to UnitBossOriScale times the unit's battle scale. This call comes
            // after BevUnit's own SetUnitScale in OnFigureLoaded.
            m_BevUnit.SetUnitScale(null, BattleSysConf.UnitBossOriScale * m_BevUnit.BattleUnitScale,false,Guid.NewGuid().ToString());
            t_listResid = new int[m_ResIds.Length];
            Array.Copy(m_ResIds, t_listResid, m_ResIds.Length);
        }
        else
        {
            //非boss不需要技能动画
            t_listResid = new int[m_ResIds.Length- 1];
            int j = 0;
            for (int i = 0; i < m_ResIds.Length; i++)
            {
                if (m_ResIds[i] == 2)
                    continue;
                t_listResid[j] = m_ResIds[i];
                j++;
            }
        }
        m_ResIds = t_listResid;
        m_FootEffectResLoader = new ResCollection(OnTk2dAniLoaded, m_BevUnit.GetSkinIdx());
        m_FootEffectResLoader.Init(t_listResid);
    }

    public void DeInit()
    {
        m_BevUnit = null;
        m_SkillCoreRes = null;

        if (m_FootEffectResLoader != null)
        {
            m_FootEffectResLoader.Destroy();
        }
        m_FootEffectResLoader = null;
    }

    public void Pause()
    {
        if (m_FootEffectResLoader != null)
        {
            m_FootEffectResLoader.Pause();
        }

    }

    public void Resume()
    {
        if (m_FootEffectResLoader != null)
        {
            m_FootEffectResLoader.Resume();
        }
    }


    public void SetShadowPos(Entity entity)
    {
    }


    public void UnitDead()
    {
        ActiveSkillCircle(false);
    }

    public void Destroy()
    {
        if (m_FootEffectResLoader != null)
        {
            m_FootEffectResLoader.Destroy();
        }
    }

    /// <summary>
    /// 激活技能圈
    /// </summary>
    public void ActiveSkillCircle(bool state)
    {
        // A GameObject converts to false when it is null or destroyed, so nothing happens before
        // the circle animation has loaded.
        if (aSkillCircleObj)
        {
            NGUITools.SetActive(aSkillCircleObj, state);
        }
        
    }
}
