/*
 * Animation component that keeps the entity-side state (color, flip, scale, loaded flag) and
 * forwards drawing and playback to one implementation object. That object is given by SetImpl,
 * which must be called before any setter or playback call. The same implementation is held twice:
 * as dalmetorEntiyImplBase for loading and look, and as Ipk2dAnimator for animation calls. Play
 * and PlayFromFrame do nothing until the two-argument Load has completed, and Destroy turns that
 * off again. Subclasses can veto or react to animation switches through two virtual hooks.
 */
using System;
using UnityEngine;

namespace dalmetor
{
    /// <summary>
    /// 动画实体: 一个GameObject上的组件, 由dalmetorFactory创建, 动画由tk2d或SmoothMove的实现去播放
    /// </summary>
    public class dalmetorAnimator : Entity, Ipk2dAnimator
    {
        /// <summary>
        /// 播放模式, 与tk2dSpriteAnimationClip.WrapMode一一对应
        /// </summary>
        public enum WrapMode
        {
            Loop,
            LoopSection,
            Once,
            PingPong,
            RandomFrame,
            RandomLoop,
            Single,
        }

        /// <summary>
        /// 创建时给定的层, All表示不指定(默认层)
        /// </summary>
        public enum Property
        {
            All = 0,
        }

        private dalmetorEntiyImplBase m_impl;
        private Ipk2dAnimator m_animImpl;
        private bool m_bLoaded;
        private Color m_color = Color.white;
        private bool m_bFlipX;
        private Vector3 m_scale = Vector3.one;

        public void SetImpl(dalmetorEntiyImplBase impl)
        {
            m_impl = impl;
            // The cast throws InvalidCastException unless the implementation also implements
            // Ipk2dAnimator; Bind then gives it this component and its GameObject.
            m_animImpl = (Ipk2dAnimator)impl;
            m_impl.Bind(this);
        }

        /// <summary>
        /// Each of these getters returns the cached field, not a value read back from the
        /// implementation.
        /// </summary>
        public Color aColor
        {
            get { return m_color; }
            set
            {
                m_color = value;
                m_impl.SetColor(value);
            }
        }

        public bool FlipX
        {
            get { return m_bFlipX; }
            set
            {
                m_bFlipX = value;
                m_impl.SetIsFlipX(value);
            }
        }

        public Vector3 scale
        {
            get { return m_scale; }
            set
            {
                m_scale = value;
                m_impl.SetScale(value);
            }
        }

        //是否可以切换到该动画
        protected virtual bool IsValidToSwitchAnimation(string name, bool forceSwitch)
        {
            return true;
        }

        //切换动画之后
        protected virtual void OnSwitchAnimtion()
        {
        }

        /// <summary>
        /// Only this overload sets m_bLoaded, and only in the completion callback of m_impl.Init;
        /// the caller's callback may be null.
        /// </summary>
        public void Load(string collectName, Action callback)
        {
            m_impl.Init(collectName, () =>
            {
                m_bLoaded = true;
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Goes straight to the animation implementation and leaves m_bLoaded unchanged, so it does
        /// not by itself enable Play.
        /// </summary>
        public void Load(string collectName, string spriteName, Action callback)
        {
            m_animImpl.Load(collectName, spriteName, callback);
        }

        public void SetSprite(int spriteId)
        {
            m_animImpl.SetSprite(spriteId);
        }

        public void SetSprite(string spriteName)
        {
            m_animImpl.SetSprite(spriteName);
        }

        public void CosPlayFigure(string bundleName, Action finishLoadedHandler)
        {
            m_animImpl.CosPlayFigure(bundleName, finishLoadedHandler);
        }

        public void SimpleFigure(string bundleName)
        {
            m_animImpl.SimpleFigure(bundleName);
        }

        public void PlayAnimation(string animName)
        {
            m_animImpl.PlayAnimation(animName);
        }

        public void PlayAnimation(string animName, bool isLoop)
        {
            m_animImpl.PlayAnimation(animName, isLoop);
        }

        public void RegisterEventTriggerHandler(Action<string, string> handler)
        {
            m_animImpl.RegisterEventTriggerHandler(handler);
        }

        public void UnRegisterEventTriggerHandler(Action<string, string> handler)
        {
            m_animImpl.UnRegisterEventTriggerHandler(handler);
        }

        public void RegisterCompleteHandler(Action<string> handler)
        {
            m_animImpl.RegisterCompleteHandler(handler);
        }

        public void UnRegisterCompleteHandler(Action<string> handler)
        {
            m_animImpl.UnRegisterCompleteHandler(handler);
        }

        public bool IsAnimationNullOrEmpty(string animName)
        {
            return m_animImpl.IsAnimationNullOrEmpty(animName);
        }

        public void SetSpeed(float speed)
        {
            m_animImpl.SetSpeed(speed);
        }

        /// <summary>
        /// Reports false before loading has finished, whatever the implementation says.
        /// </summary>
        public bool IsPause()
        {
            return m_bLoaded && m_animImpl.IsPause();
        }

        public bool IsPlaying(string name)
        {
            return m_animImpl.IsPlaying(name);
        }

        public void PlayAutomatically(bool automatically)
        {
            m_animImpl.PlayAutomatically(automatically);
        }

        public bool ContainsClip(string clipName)
        {
            return m_animImpl.ContainsClip(clipName);
        }

        /// <summary>
        /// The shorter overloads fill in defaults: Loop mode, no completion or event handlers, and
        /// no forced switch.
        /// </summary>
        public void Play(string name)
        {
            Play(name, WrapMode.Loop);
        }

        public void Play(string name, WrapMode mode)
        {
            Play(name, mode, null);
        }

        public void Play(string name, WrapMode mode, Action<string> aniCompleted)
        {
            Play(name, mode, aniCompleted, null);
        }

        public void Play(string name, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            Play(name, mode, aniCompleted, aniEventTriggered, false);
        }

        public void Play(string name, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch)
        {
            // The subclass hook runs first and can reject the switch, even before loading; the
            // base version always allows it.
            if (!IsValidToSwitchAnimation(name, forceSwitch))
                return;

            if (!m_bLoaded)
                return;

            m_animImpl.Play(name, mode, aniCompleted, aniEventTriggered, forceSwitch);
            // Runs only when the call reached the implementation, never for a rejected or unloaded
            // play.
            OnSwitchAnimtion();
        }

        /// <summary>
        /// Skips the switch hooks: neither IsValidToSwitchAnimation nor OnSwitchAnimtion runs here.
        /// </summary>
        public void PlayFromFrame(string name, int frame, WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            if (!m_bLoaded)
                return;
            m_animImpl.PlayFromFrame(name, frame, mode, aniCompleted, aniEventTriggered);
        }

        public virtual void Pause()
        {
            m_animImpl.Pause();
        }

        public virtual void Resume()
        {
            m_animImpl.Resume();
        }

        public virtual void Destroy()
        {
            // Clearing the flag first makes later Play and PlayFromFrame calls return without
            // reaching the destroyed implementation.
            m_bLoaded = false;
            m_animImpl.Destroy();
        }
    }
}
