/*
 * Holds what the boss screen logic subclasses share: the boss frame, its NGUI script and the
 * latest BossWrap, which Active and Refresh store. Refresh also pushes the wrap's boss level to
 * the frame, so overrides need the base call to keep that. InitFigure places a loaded figure on
 * one of the fixed positions.
 */
using UnityEngine;
using dalmetor;

/// <summary>
/// boss界面逻辑的基类: BossUnOpenTime(未开启, 显示伤害榜前三) / BossOpenTime(开启, 英雄攻击boss)
/// </summary>
abstract class BossFrameLogic
{
    // tk2dBossFrameCam下的站位: 0,1,2 伤害榜前三名, 3 boss
    protected static Vector3[] m_Poss = new Vector3[]
    {
        new Vector3(568f, 300f, 0f),
        new Vector3(368f, 270f, 0f),
        new Vector3(768f, 270f, 0f),
        new Vector3(873f, 280f, 0f),
    };

    protected BossFrame m_BossFrame;
    protected BossFrameNGUI m_Script;
    protected BossWrap m_Wrap;

    public BossFrameLogic(BossFrame bossFrame, BossFrameNGUI script)
    {
        m_BossFrame = bossFrame;
        m_Script = script;
    }

    public virtual void Init()
    {
    }

    public virtual void Active(BossWrap wrap)
    {
        m_Wrap = wrap;
    }

    public virtual void Refresh(BossWrap wrap)
    {
        m_Wrap = wrap;
        m_BossFrame.RefreshBossLevel(wrap.bossLv);
    }

    public virtual void DeActive()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// 把加载好的形象放到站位上并缩放
    /// </summary>
    public static void InitFigure(dalmetorAnimator dalmetorAni, int posIdx, float scale)
    {
        // posIdx must be 0 to 3 to index m_Poss; the scale is applied to x and y, with z kept at
        // 1.
        dalmetorAni.aPostion = m_Poss[posIdx];
        dalmetorAni.scale = new Vector3(scale, scale, 1f);
    }
}
