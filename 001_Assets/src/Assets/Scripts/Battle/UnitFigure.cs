/*
 * Wraps a dalmetorAnimator created from a FigureUnitConfig entry and stores position, scale, flip,
 * active state and a pending shader in fields, so values set before the asynchronous skin load
 * finishes can be applied once it does. Init picks the animation library from the config's
 * resType, creates the animator and starts loading the skin; the load callback parents the
 * animator, plays "idle", reapplies the stored state and then calls the caller's callback. The
 * play methods forward to the animator and do nothing once DeInit has destroyed it and cleared the
 * field.
 */
using System;
using dalmetor;
using UnityEngine;
using SmoothMoves;

public class UnitFigure
{
    private dalmetorAnimator m_animator;
    private FigureUnitConfig m_conf;
    private Transform m_parent;
    /// <summary>
    /// Defaults to true, so a figure is shown once loaded unless SetActive(false) was called first.
    /// </summary>
    private bool m_bActive = true;
    private bool m_bFlipX = false;
    /// <summary>
    /// Indexes m_conf.unitCollectionName; it stays 0 for constructors that take no skinIdx.
    /// </summary>
    private int m_iSkinIdx;
    private Vector3 m_position = Vector3.zero;
    private Vector3 m_scale = Vector3.one;
    /// <summary>
    /// A pending shader: SetShader applies it to all materials and then clears it.
    /// </summary>
    private Shader m_shader = null;

    private Action<dalmetorAnimator> m_Callback;
    /// <summary>
    /// Set only in the load callback; RefreshActive plays "idle" only after this is true.
    /// </summary>
    private bool m_bLosded;
    /// <summary>
    /// Set when a position arrives while there is no animator; only the load callback consumes it.
    /// </summary>
    private bool m_delaySetPosition;

    public UnitFigure(int FigureID, string name, Transform parent)
    {
        m_parent = parent;
        Init(FigureID, name);
    }
    public UnitFigure(int FigureID, string name, Transform parent, Action<dalmetorAnimator> callback)
    {
        m_Callback = callback;
        m_parent = parent;
        Init(FigureID, name);
    }
    /// <summary>
    /// m_parent stays null here, so the load callback parents the animator to App.UI.TK2dUICamera.
    /// </summary>
    public UnitFigure(int FigureID, string name, int skinIdx)
    {
        m_iSkinIdx = skinIdx;
        Init(FigureID, name);
    }
    public UnitFigure(int FigureID, string name, Transform parent, Action<dalmetorAnimator> callback, int skinIdx)
    {
        m_iSkinIdx = skinIdx;
        m_Callback = callback;
        m_parent = parent;
        Init(FigureID, name);
    }

    public FigureUnitConfig Config
    {
        get
        {
            return m_conf;
        }
    }

    private void Init(int FigureID, string name)
    {
        // On an unknown ID, m_conf and m_animator stay null, so the guarded play and refresh
        // methods do nothing.
        if (!FigureUnitConfig.dic.ContainsKey(FigureID))
        {
            Logger.LogError("Invalid figureID:" + FigureID + " when create UnitFigure");
            return;
        }
        dalmetorSystem.UseObjPool = false;
        m_conf = FigureUnitConfig.dic[FigureID];
        // Example: a resType equal to eResType.AssetBundle selects TK2D, and any other value
        // selects SmoothMove2D.
        LibraryType lt = m_conf.resType == (int)eResType.AssetBundle ? LibraryType.TK2D : LibraryType.SmoothMove2D;
        m_animator = dalmetorFactory.Get().CreateAnimator<SimpleFigureUnit>(name, (int)dalmetorAnimator.Property.All, lt);
        // m_iSkinIdx must be a valid index into unitCollectionName.
        m_animator.Load(m_conf.unitCollectionName[m_iSkinIdx], () =>
        {
            // If DeInit ran before loading finished, the callback exits here: no state is applied
            // and m_Callback is never called.
            if (m_animator == null)
            {
                return;
            }
            m_bLosded = true;
            if (m_delaySetPosition)
            {
                m_delaySetPosition = false;
                ResetFigurePosition();
            }
            if (m_parent == null)
            {
                m_animator.transform.parent = App.UI.TK2dUICamera;
            }
            else
            {
                m_animator.transform.parent = m_parent;
            }
            // Reapplies scale, active state, flip and a pending shader that may have been set
            // while loading.
            ResetScale();
            m_animator.PlayAutomatically(false);
            m_animator.Play("idle");
            RefreshActive();
            RefreshFlipX();
            SetShader();
            if (m_Callback != null)
            {
                // Called last, so the callback receives an animator that is parented, playing and
                // fully configured.
                m_Callback(m_animator);
            }
        });
    }

    public void PlayAnimation(string animName, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted = null)
    {
        if (m_animator != null)
        {
            m_animator.Play(animName, mode, aniCompleted);
        }
    }
    public void PlayAnimation(string animName, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
    {
        if (m_animator != null)
        {
            m_animator.Play(animName, mode, aniCompleted, aniEventTriggered);
        }
    }

    public void PlayFromFrame(string name, int frame, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
    {
        if (m_animator != null)
        {
            m_animator.PlayFromFrame(name, frame, mode, aniCompleted, aniEventTriggered);
        }
    }

    // 设置翻转并刷新
    public void SetFlipX(bool flipX)
    {
        m_bFlipX = flipX;
        RefreshFlipX();
    }

    // 唯一外部设置位置接口
    public Vector3 Position
    {
        get
        {
            return m_position;
        }
        set
        {
            m_position = value;
            ResetFigurePosition();
        }
    }

    public Vector3 Scale
    {
        get
        {
            return m_scale;
        }
        set
        {
            m_scale = value;
            ResetScale();
        }
    }

    public Color Color
    {
        get
        {
            return m_animator.aColor;
        }
        set
        {
            m_animator.aColor = value;
        }

    }

    public Transform Trans
    {
        get
        {
            return m_animator.transform;
        }
    }

    public void GrayedFigure(bool grayed)
    {
        Shader grayedShader = App.GraphicsMgr.GetShader("Custom/GrayedMask");
        Shader blendShader = App.GraphicsMgr.GetShader("Particles/Alpha Blended");
        // Passing false swaps the grayed shader for "Particles/Alpha Blended".
        m_shader = grayed ? grayedShader : blendShader;
        BoneAnimation anim = m_animator.GetComponentInChildren<BoneAnimation>();
        // Without a BoneAnimation, m_shader stays pending, so SetShader in the load callback can
        // still apply it.
        if (anim == null)
        {
            return;
        }
        SetShader();
    }

    private void SetShader()
    {
        if (m_shader == null)
        {
            return;
        }
        BoneAnimation anim = m_animator.GetComponentInChildren<BoneAnimation>();
        if (anim == null)
        {
            return;
        }
        Material[] materials = anim.mRenderer.materials;
        foreach (Material m in materials)
        {
            if (m == null)
            {
                continue;
            }
            m.shader = m_shader;
        }
        // Clearing the field makes each GrayedFigure call apply only once; a later load callback
        // will not reapply it.
        m_shader = null;
    }

    // 激活视图
    public void SetActive(bool flag)
    {
        m_bActive = flag;
        RefreshActive();
    }

    // 设置层级
    public void SetLayer(int layer)
    {
        if (m_animator != null)
        {
            NGUITools.SetLayer(m_animator.gameObject, layer);
        }
    }

    // 刷新激活
    public void RefreshActive()
    {
        if (m_animator)
        {
            m_animator.gameObject.SetActive(m_bActive);
            // Each reactivation after loading restarts "idle", replacing whatever animation was
            // playing.
            if (m_bActive && m_bLosded)
            {
				m_animator.Play("idle");
            }
        }
    }

    // 刷新 FlipX
    private void RefreshFlipX()
    {
        if (m_animator)
        {
            m_animator.FlipX = m_bFlipX;
        }
    }

    public void DeInit()
    {
        if (m_animator)
        {
            // Once the field is null, the play methods and SetLayer become no-ops.
            m_animator.Destroy();
            m_animator = null;
        }
    }

    // 刷新位置
    private void ResetFigurePosition()
    {
        if (m_animator)
        {
            m_animator.transform.position = m_position;
        }
        else
        {
            // Only the load callback reads this flag, so it has no effect once loading has
            // finished.
            m_delaySetPosition = true;
        }
    }

    // 刷新尺寸
    private void ResetScale()
    {
        if (m_animator)
        {
            m_animator.scale = m_scale;
        }
    }
}
