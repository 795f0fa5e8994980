/*
 * Holds the live bullets and drives them. Each frame Update or Trigger calls UpdateEx on every
 * bullet, and bullets are destroyed in bulk at wave end, when a unit dies, or by Clear. Adds and
 * removals change the list immediately, with no pending queues. Init must run first to create the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

class BulletMgr
{
    private List<BaseBullet> m_BulletList;

    public BulletMgr()
    {
    }

    public void Init()
    {
        m_BulletList = new List<BaseBullet>();
    }

    public void AddBullet(BaseBullet bullet)
    {
        // Bullets added after the current wave has ended are ignored.
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }

        if (m_BulletList.Contains(bullet))
        {
            Debug.LogError("the m_SkillBuffBufferList aready contain the skill " + bullet);
            return;
        }

        m_BulletList.Add(bullet);
    }

    public void RemoveBullet(BaseBullet bullet)
    {
        if (!m_BulletList.Contains(bullet))
        {
            Debug.LogWarning("the m_SkillBuffBufferList not contain the skill " + bullet);
            return;
        }

        m_BulletList.Remove(bullet);
    }

    public void Trigger()
    {
        // Trigger and Update do the same work. The indexed loop rereads Count on each pass, so a
        // bullet that changes the list from its UpdateEx does not throw as a foreach would.
        for (int i = 0; i < m_BulletList.Count; i++)
        {
            m_BulletList[i].UpdateEx();
        }
    }

    public void Pause()
    {
        foreach ( var bullet in m_BulletList)
        {
            bullet.Pause();
        }
    }

    public void Resume()
    {
        foreach (var bullet in m_BulletList)
        {
            bullet.Resume();
        }
    }

    public void Update()
    {
        for (int i = 0; i < m_BulletList.Count; i++)
        {
            m_BulletList[i].UpdateEx();
        }
    }

    public void Clear()
    {
        foreach (BaseBullet bullet in m_BulletList)
        {
            bullet.Destroy();
        }

        m_BulletList.Clear();
    }

    /// <summary>
    /// Only bullets whose config has destroyBullet are removed and destroyed; the rest survive into
    /// the next wave.
    /// </summary>
    public void ClearAtOneWaveEnd()
    {
        List<BaseBullet> removeList = new List<BaseBullet>();
        foreach (BaseBullet bullet in m_BulletList)
        {
            if (bullet.aBulletConf.destroyBullet )
            {
                removeList.Add(bullet);
            }
        }

        foreach (BaseBullet bullet in removeList)
        {
            m_BulletList.Remove(bullet);
            bullet.Destroy();
        }

        removeList.Clear();
    }

    /// <summary>
    /// Destroys bullets whose config has desBulletInUnitDead and whose creating skill is owned by
    /// the dead unit.
    /// </summary>
    public void SomeOneUnitDead(BevUnit unit)
    {
        List<BaseBullet> removeList = new List<BaseBullet>();
        foreach (BaseBullet bullet in m_BulletList)
        {
            if (!bullet.aBulletConf.desBulletInUnitDead )
            {
                continue;
            }
            
            if (bullet.aImpUnitSkill.aUnitSkill.aSkillOwner == unit)
            {
                removeList.Add(bullet);
            }
        }

        foreach (BaseBullet bullet in removeList)
        {
            m_BulletList.Remove(bullet);
            bullet.Destroy();
        }

        removeList.Clear();
    }

    /// <summary>
    /// True if any live bullet wraps the given entity.
    /// </summary>
    public bool ContainEntity(Entity entity)
    {
        foreach(BaseBullet baseBullet in m_BulletList)
        {
            if ( baseBullet.aEntity == entity )
            {
                return true;
            }
        }

        return false;
    }
}
