/*
 * Animation callback for a hit effect: the BeHit destroys and removes itself once its clip
 * completes, and events and DeInit do nothing.
 */
using UnityEngine;

class tk2dBeHitNormalEvent : ITk2dAniCallback
{
    private BeHit  m_BeHit;
    public tk2dBeHitNormalEvent(BeHit hit)
    {
       m_BeHit = hit;
    }

    public void AnimationCompleted(string clipName)
    {  
      m_BeHit.DestroyAndRemove();    
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
    }

    public void DeInit()
    {
    }
}
