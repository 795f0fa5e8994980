/*
 * Entity that wraps a tk2d sprite animator. Load creates the animator and sprite under the battle
 * root and binds the animation library when the asynchronous request returns; until then, Play
 * calls are ignored. Every Play overload funnels into the five-argument one, and two virtual hooks
 * let subclasses veto a switch and react after it. Pause, Resume, SetSpeed, IsPlaying and aColor
 * pass straight through to the animator or sprite.
 */
using UnityEngine;

class tk2dAniEx:Entity
{
    protected tk2dSpriteAnimator m_Animator;
    protected tk2dSprite m_Sprite;
    private bool m_IsLoaded = false;

    public Color aColor
    {
        get { return m_Sprite.color; }

        set 
        {
            m_Sprite.color = value;
        }
    }

    /// <summary>
    /// Subclass hook checked before the loaded check; returning false drops the play request.
    /// </summary>
    virtual protected bool IsValidToSwitchAnimation(string name,bool forceSwitch)
    {
        return true;
    }

    /// <summary>
    /// Called after a successful Play with the previous clip's name, or an empty string if no clip
    /// was current.
    /// </summary>
    virtual protected void OnSwitchAnimtion(string preAnim, string currentAnim)
    { 
    }

    /// <summary>
    /// 给动画加指定速度
    /// </summary>
    /// <param name="speed"></param>
    public void SetSpeed(float speed)
    {
        m_Animator.ClipFps = speed;
    }

    public bool IsPlaying(string name)
    {
        return m_Animator.IsPlaying(name);
    }

    public void Play(string name)
    {
        // Defaults: looping, no completion or event callback, and no forced switch.
        Play(name, tk2dSpriteAnimationClip.WrapMode.Loop);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode)
    {
        Play(name, mode, null);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted)
    {
        Play(name, mode, aniCompleted, null);
    }

    /// <summary>
    /// 放动画
    /// </summary>
    /// <param name="name">资源名称</param>
    /// <param name="mode">播放模式</param>
    /// <param name="aniCompleted">一次动画完成回调函数</param>
    /// <param name="aniEventTriggered">动画事件回调函数</param>
    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered)
    {
        Play(name, mode, aniCompleted, aniEventTriggered, false);
    }

    public void Play(string name, tk2dSpriteAnimationClip.WrapMode mode, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered,bool forceSwitch)
    {
        if (!IsValidToSwitchAnimation(name,forceSwitch))
        {
            return;
        }

        if (!m_IsLoaded)
        {
            return;
        }

        // Calling Play activates the entity, even if the clip turns out to be missing.
        aIsActive = true;

        string lastClipName = (m_Animator.CurrentClip != null) ? m_Animator.CurrentClip.name : string.Empty;

        // The callbacks are replaced on every call, before the clip lookup, and a null argument
        // clears the previous handler.
        m_Animator.AnimationEventTriggered = aniEventTriggered;
        m_Animator.AnimationCompleted = aniCompleted;

        tk2dSpriteAnimationClip tcClip = m_Animator.GetClipByName(name);

        if (tcClip == null)
        {
            Debug.LogError("the clip is null ani name " + name + "  " + aObj.name);
            return;
        }
       

        // The wrap mode is written onto the clip object itself, so each Play or PlayFromFrame call
        // sets the clip's mode anew.
        tcClip.wrapMode = mode;

        m_Animator.Play(name);

        
        OnSwitchAnimtion(lastClipName, name);
    }

    /// <summary>
    /// 放动画
    /// </summary>
    /// <param name="name"></param>
    /// <param name="frame"></param>
    /// <param name="mode"></param>
    /// <param name="aniCompleted"></param>
    /// <param name="aniEventTriggered"></param>
    public void PlayFromFrame(string name, int frame, tk2dSpriteAnimationClip.WrapMode mode, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> aniCompleted, System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> aniEventTriggered)
    {

        // Unlike Play, this skips the loaded check and both switch hooks.
        m_Animator.AnimationEventTriggered = aniEventTriggered;
        m_Animator.AnimationCompleted = aniCompleted;
        tk2dSpriteAnimationClip tcClip = m_Animator.GetClipByName(name);

        if (tcClip == null)
        {
            Debug.LogError("the clip is null ani name " + name);
            return;
        }
        tcClip.wrapMode = mode;
        m_Animator.PlayFromFrame(name, frame);
    }

    /// <summary>
    /// 暂停当前动画
    /// </summary>
    public void Pause()
    {
        m_Animator.Pause();
    }

    /// <summary>
    /// 回复当前动画
    /// </summary>
    public void Resume()
    {
        m_Animator.Resume();
    }



    public void Load(string collectName,System.Action callback)
    {
        // The animator exists right away, so the loaded flag, not the animator, tells whether the
        // library is bound.
        m_Animator = tk2dUtil.CreateTk2dAnimator(collectName, 12);
        m_Sprite = m_Animator.GetComponent<tk2dSprite>();
                
        //挂载父级对象
        aParent = BattleApp.aBattleApp.transform;
        aLocalScale = Vector3.one;
        ResManager.ReqSpriteAnimation(collectName, delegate(tk2dSpriteAnimation anim)
        {

            // The flag is set before the animator check, so it is true even when the animator was
            // destroyed before the library arrived.
            m_IsLoaded = true;

            if (!m_Animator)
            {
                return;
            }

            m_Animator.Library = anim;
            // The library's first clip must have at least one frame; that frame's sprite
            // collection becomes the sprite's collection.
            m_Sprite.Collection = anim.clips[0].frames[0].spriteCollection;
            m_Sprite.scale = Vector3.one;
            m_Sprite.SetSprite(-1);

            if (callback != null)
            {
                callback();
            }
        });
    }


    public void Destroy()
    { 
    }
}
