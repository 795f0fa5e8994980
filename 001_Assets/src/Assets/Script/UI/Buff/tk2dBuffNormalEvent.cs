/*
 * Tk2d animation callback for a buff display: a completed clip calls PlayCompleted on the
 * BuffDisplay, and clip events are ignored.
 */
using UnityEngine;

class tk2dBuffNormalEvent : ITk2dAniCallback
{
    private BuffDisplay m_SkillBuffShow;
    public tk2dBuffNormalEvent(BuffDisplay buffShow)
    {
        m_SkillBuffShow = buffShow;
    }

    public void AnimationCompleted(string clipName)
    {
        m_SkillBuffShow.PlayCompleted();
    }

    public void AnimationEventTriggered(string clipName, string info)
    {
    }
}
