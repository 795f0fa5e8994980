/*
 * Holds the live hit objects so they can be paused, resumed or destroyed together. Clear calls
 * Destroy on each hit before emptying the list, while Remove only drops one hit and does not
 * destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

class BeHitMgr 
{
    private List<BeHit>     m_BeHitList = new List<BeHit>();

    public BeHitMgr()
    {
    }

    public void AddHit(BeHit hit)
    {
        m_BeHitList.Add(hit);
    }

    public void Remove(BeHit hit)
    {
        m_BeHitList.Remove(hit);
    }

    public void Clear()
    {
        foreach (BeHit hit in m_BeHitList)
        {
            hit.Destroy();
        }
        m_BeHitList.Clear();
    }

    public void Pause()
    {
        foreach ( var hit in m_BeHitList)
        {
            hit.Pause();
        }
    }

    public void Resume()
    {
        foreach ( var hit in m_BeHitList )
        {
            hit.Resume();
        }
    }
}
