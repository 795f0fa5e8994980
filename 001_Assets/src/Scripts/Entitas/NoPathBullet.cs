/*
 * Bullet with no path. It plays its main and attached animations once, with completion and frame
 * events sent to a tk2dNoPathBulletNormalEvent. It counts the attached animations as they load.
 * When all have loaded, it sets m_AttachResLoaded and wraps their GameObjects in a
 * BulletResRefresh that subclasses use. OnBomb only removes the bullet and runs no imp skills.
 */
using UnityEngine;
/// <summary>
/// 轨迹独立于项目，必须将贴图放置在子弹节点,w,h单位为（1/64）米
/// </summary>
class NoPathBullet : BaseBullet
{
    protected tk2dNoPathBulletNormalEvent m_Tk2dAniBulletEvent;

    private int m_AttachResLoadCount;
    protected bool m_AttachResLoaded;//前置依赖动画加载完毕标记

    /// <summary>
    /// 刷新贴图大小位置
    /// </summary>
    protected BulletResRefresh m_ResRefresh;


    public NoPathBullet(BevUnit target, BulletConfig bulletConf,
        ImpUnitSkill skill) : 
        base(target,bulletConf, skill)
    {
        m_AttachResLoadCount = 0;
        m_Tk2dAniBulletEvent = new tk2dNoPathBulletNormalEvent(this);
    }

    protected override void OnAniLoaded(int confIdx)
    {
        // Unlike the base callback, this one plays once with event callbacks and does not check
        // whether the bullet was destroyed.
        SetAniTrans(m_BulletLoader.aAnis[confIdx], ResAniConfig.dic[m_BulletConf.resAniId], m_BulletLoader);
        m_BulletLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_BulletConf.resAniId].aniName, dalmetor.dalmetorAnimator.WrapMode.Once,
            m_Tk2dAniBulletEvent.AnimationCompleted, m_Tk2dAniBulletEvent.AnimationEventTriggered);
    }

    /// <summary>
    /// 先播放主文件的动画再播放附属动画，附属动画捆绑在子弹的父节点，
    /// 需要检查附属动画是否=都播放完成。
    /// </summary>
    /// <param name="confIdx"></param>
    protected override void OnAniAttachLoaded(int confIdx)
    {
        // The base callback places and plays the animation. It is played again here, once, with
        // the event handlers.
        base.OnAniAttachLoaded(confIdx);
        m_BulletAttachLoader.aAnis[confIdx].Play(ResAniConfig.dic[m_BulletConf.bulletAttachResAniIds[confIdx]].aniName,
            dalmetor.dalmetorAnimator.WrapMode.Once, 
            m_Tk2dAniBulletEvent.AnimationCompleted, m_Tk2dAniBulletEvent.AnimationEventTriggered);

        m_AttachResLoadCount++;
        // With three attached animations, the flag is set on the third callback. Slots with a null
        // animation stay null in the object array.
        if (m_AttachResLoadCount >= m_BulletAttachLoader.aAnis.Length)
        {
            m_AttachResLoaded = true;
            GameObject[] bulltetObjs = new GameObject[m_BulletAttachLoader.aAnis.Length];
            for (int i = 0; i < bulltetObjs.Length; i++)
            {
                if (m_BulletAttachLoader.aAnis[i] == null)
                {
                    continue;
                }
                bulltetObjs[i] = m_BulletAttachLoader.aAnis[i].aObj;
            }
            m_ResRefresh = new BulletResRefresh(bulltetObjs);
        }
    }

    public override void OnBomb()
    {
        // Only removes the bullet from the bullet manager.
        BattleApp.aBullet.RemoveBullet(this);
    }
}
