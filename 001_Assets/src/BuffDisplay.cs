/*
 * Shows a buff's animations one after another. The constructor makes a resource collection only
 * when the config lists animations, Init loads them, and once all have loaded they play in config
 * order from index 0. Each finished animation is hidden and the next one played. After the last
 * one, or when the buff ends with none left, the collection is destroyed and the buff is asked to
 * DeInit. Pause, Resume and GetPos pass through to the collection when it exists.
 */
using UnityEngine;

class BuffDisplay
{
    protected ResCollection m_BuffResLoader;
    protected tk2dBuffNormalEvent m_BuffEvent;
    protected Buff m_SkillBuff;
    /// <summary>
    /// Counts the animations still loading; playback starts when it reaches zero.
    /// </summary>
    protected int m_ResCount;
    protected int m_Tk2dAniPlayingIdx = 0;
    protected Vector3 m_WorldBuffPos;
    public BuffDisplay(BuffConfig buffConf, Buff buff, Vector3 worldBuffPos)
    {
        m_SkillBuff = buff;
        m_WorldBuffPos = worldBuffPos;
        m_BuffEvent = new tk2dBuffNormalEvent(this);
        m_ResCount = buffConf.resAniIds.Length;
        if (m_ResCount > 0)
        {
            m_BuffResLoader = new ResCollection(OnAniLoaded, m_SkillBuff.aImpUnitSkill.aUnitSkill.aSkillOwner.GetSkinIdx());
        }
    }

    public void Init()
    {
        if (m_BuffResLoader != null)
        {
            m_BuffResLoader.Init(m_SkillBuff.aBuffConf.resAniIds);
        }
    }

    public void BuffEnd()
    {
        // With nothing loaded, or every animation already played, the display and the buff are
        // torn down now. Otherwise the current animation is cut short and the next one starts.
        if (m_BuffResLoader == null || m_BuffResLoader.aAnis == null || m_Tk2dAniPlayingIdx >= m_BuffResLoader.aAnis.Length)
        {
            DeInit();
            m_SkillBuff.DeInit(false, true);
        }
        else
        {
            PlayCompleted();
        }
    }

    public void PlayCompleted()
    {
        // Example: three animations with index 2 playing. It is hidden, the index becomes 3, which
        // equals the length, and teardown runs.
        m_BuffResLoader.aAnis[m_Tk2dAniPlayingIdx].aIsActive = false;
        m_Tk2dAniPlayingIdx++;
        if (m_Tk2dAniPlayingIdx >= m_BuffResLoader.aAnis.Length) 
        {
            DeInit();
            // Buff.DeInit with forceExe false does nothing unless the buff's end tag is set, so an
            // animation run that finishes earlier leaves the buff alive.
            m_SkillBuff.DeInit(false, true);
        }
        else
        {
            PlayTk2dAni();
        }
    }

    protected virtual void OnLoaded()
    {
        m_ResCount--;
        if (m_ResCount != 0)
        {
            return;
        }
        if (m_BuffResLoader.aAnis != null)
        {
            m_Tk2dAniPlayingIdx = 0;
            PlayTk2dAni();
        }
    }

    public Vector3 GetPos()
    {
        return m_BuffResLoader != null ? m_BuffResLoader.GetIdx0Pos() : m_WorldBuffPos;
    }

    public void DeInit()
    {
        if (m_BuffResLoader != null) m_BuffResLoader.Destroy();
    }

    protected virtual void OnAniLoaded(int confIdx)
    {
        SetTrans(m_BuffResLoader.aAnis[confIdx], confIdx);
        OnLoaded();
    }

    protected void SetTrans(ResLoader.GameAnimation entity, int confIdx)
    {
        Transform parent = null;
        OtherUtil.CheckCollectionContain(ResAniConfig.dic, m_SkillBuff.aBuffConf.resAniIds[confIdx]);
        ResAniConfig resCnf = ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[confIdx]];
        //不跟随unit或者当前buff的目标为客户端生成的，就挂到battleapp下面
        if (resCnf.noParent || m_SkillBuff.aTargetUnits[0] == null)
        {
            parent = BattleApp.aBattleApp.transform;
            // Detached effects keep the position passed to the constructor and compute one from
            // the target's anchor only when that position is zero; attached effects always
            // recompute it.
            if (m_WorldBuffPos == Vector3.zero)
            {
                CalculateWorldPos();
            }
        }
        else
        {
            parent = m_SkillBuff.aTargetUnits[0].aUnitAttachEffect.aSkillResCore.transform;
            CalculateWorldPos();
        }
        UnitLeftOrRight unitOrientation = m_SkillBuff.aTargetUnits[0].aUnitAttribute.aUnitOrientation;
        m_BuffResLoader.SetTrans(resCnf, parent, m_WorldBuffPos, unitOrientation, entity, m_SkillBuff.aTargetUnits[0].aY);
    }

    void CalculateWorldPos()
    {
        Vector2 anchor = OtherUtil.GetUnitAnchor(m_SkillBuff.aTargetUnits[0], m_SkillBuff.aBuffConf.anchorType);
        m_WorldBuffPos = MathUtil.LocalToWorld(m_SkillBuff.aTargetUnits[0].aAniTrans, anchor);
    }

    private void PlayTk2dAni()
    {
        ResAniConfig resCnf = ResAniConfig.dic[m_SkillBuff.aBuffConf.resAniIds[m_Tk2dAniPlayingIdx]];
        m_BuffResLoader.aAnis[m_Tk2dAniPlayingIdx].Play(resCnf.aniName,
                                                               (dalmetor.dalmetorAnimator.WrapMode)resCnf.wrapMode,
                                                               m_BuffEvent.AnimationCompleted);
    }

    public void Pause()
    {
        if (m_BuffResLoader != null) m_BuffResLoader.Pause();
    }

    public void Resume()
    {
        if (m_BuffResLoader != null) m_BuffResLoader.Resume();
    }

}
