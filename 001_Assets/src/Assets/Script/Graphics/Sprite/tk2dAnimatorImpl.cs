/*
 * Plays tk2d sprite animations for an entity by building a child object under the root that
 * carries a tk2dSprite and a tk2dSpriteAnimator, fed by a library from tk2dResManager. Until that
 * load finishes, scale and color are only stored, and RefreshScale and RefreshColor apply them
 * later. PlayAnimation and flipping wait in coroutines on the entity. Animator events reach
 * OnEventTrigger and OnComplete, which forward to handlers added with the Register methods, and
 * the Play overloads also attach per-call handlers. Destroy removes both objects, so a load that
 * arrives late does not attach.
 */
using System;
using UnityEngine;
using System.Collections;

namespace dalmetor
{
    public class tk2dAnimatorImpl : tk2dSpriteImpl, Ipk2dAnimator
    {
        protected tk2dSpriteAnimator m_animator;

        /// <summary>
        /// This field hides the base class's field of the same name, so inherited members such as
        /// SetSprite read the base field, which this class's Init never assigns.
        /// </summary>
        protected tk2dSprite m_tk2dSprite;
        protected string m_animName=string.Empty;
        protected bool m_animLoop;

        protected Action<string> m_animationCompleted;
        protected Action<string, string> m_animationEventTriggered;

        protected GameObject m_gObj;
		
		public override void Init(string bundleName, Action finishLoadedHandler)
		{
            tk2dResManager.ReqSpriteAnimation(bundleName, (tk2dSpriteAnimation spAnim) =>
            {
                if (!m_root)//检查对象是不被已经被删除，如果被删除则return返回
                    return;
                // Stops a repeated Init from building a second child object; like a null library,
                // this returns without calling finishLoadedHandler.
                if (m_animator!=null)
                    return;
                if(spAnim==null)
                    return;
                // The child keeps the root's name and gets an identity local transform, so the
                // sprite sits exactly at the root and follows its placement.
                m_gObj = new GameObject(m_root.name);
                m_gObj.transform.parent = m_root.transform;
                m_gObj.transform.localPosition = Vector3.zero;
                m_gObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                m_gObj.transform.localScale = Vector3.one;
                m_tk2dSprite = m_gObj.AddComponent<tk2dSprite>();
                m_animator = m_gObj.AddComponent<tk2dSpriteAnimator>();

                //增加层级设置  解决特效被遮挡的问题
                NGUITools.SetLayer(m_root,m_root.layer);

                m_animator.Library = spAnim;
                // Takes the sprite collection from the first frame of the first clip, so the
                // library needs at least one clip with at least one frame or this indexing throws.
                m_tk2dSprite.Collection = spAnim.clips[0].frames[0].spriteCollection;
                m_tk2dSprite.SetSprite(-1);
                            
                // Applies scale and color that SetScale and SetColor stored before the sprite
                // existed.
                RefreshColor();
                RefreshScale();

                // These subscriptions use +=, while the Play overloads later assign these events
                // with =, replacing them with wrappers that call the same two methods.
                m_animator.AnimationEventTriggered+=this.OnEventTrigger;
                m_animator.AnimationCompleted+= this.OnComplete;

                if (finishLoadedHandler != null)
                    finishLoadedHandler();
            });
		}
		
		public void PlayAnimation(string animName)
		{
		    PlayAnimation(animName, true);
		}
			
		/// <summary>
		/// The request is stored in fields that the coroutine reads when it runs. If several calls
		/// arrive before loading finishes, every pending coroutine plays the latest name: the first
		/// starts it and the rest see it already playing and stop. Without an entity, nothing is
		/// started.
		/// </summary>
		public void PlayAnimation(string animName, bool isLoop)
		{
		    m_animName = animName;
		    m_animLoop = isLoop;

            if (m_entity)
                m_entity.StartCoroutine(CoroutinePlayAnimatoin());
        }

        public void RegisterEventTriggerHandler(Action<string, string> handler)
        {
            m_animationEventTriggered += handler;
        }

        public void UnRegisterEventTriggerHandler(Action<string, string> handler)
        {
             m_animationEventTriggered -= handler;
        }

        public void RegisterCompleteHandler(Action<string> handler)
        {
            m_animationCompleted += handler;
        }

        public void UnRegisterCompleteHandler(Action<string> handler)
        {
            m_animationCompleted -= handler;
        }

        public override void SetScale(Vector3 value)
        {
            m_scale = value;
            RefreshScale();
        }

        public override void SetColor(Color value)
        {
            m_color = value;
            RefreshColor();
        }

        public override void SetIsFlipX(bool value)
        {
            if (m_bFlipX == value)
                return;
            m_bFlipX = value;
            m_entity.StartCoroutine(CoroutineSetFlipX(m_bFlipX));
        }

        

        public bool IsAnimationNullOrEmpty(string animName)
        {
            if (!m_animator)
                return true;

            if (string.IsNullOrEmpty(animName))
                return true;

            tk2dSpriteAnimationClip clip = m_animator.GetClipByName(animName);
            if (clip == null || clip.Empty)
                return true;

            return false;
        }


        /// <summary>
        /// Polls once per frame until the animator and its library exist. A clip that is already
        /// playing is left alone so it does not restart, and an unknown or empty clip ends the
        /// coroutine without playing.
        /// </summary>
        private IEnumerator CoroutinePlayAnimatoin()
        {
            bool bInit = false;
            while (!bInit)
            {
                if (m_animator == null || m_animator.Library == null)
                {
                    yield return null;
                    continue;
                }
                if (m_animator.IsPlaying(m_animName))
                    yield break;

                tk2dSpriteAnimationClip clip = m_animator.GetClipByName(m_animName);

                if (clip != null &&  !clip.Empty)
                {
                    // The wrap mode is written on the clip itself, which belongs to the library
                    // cached per bundle in tk2dResManager, so every animator sharing that library
                    // sees the change.
                    clip.wrapMode = m_animLoop ? tk2dSpriteAnimationClip.WrapMode.Loop:tk2dSpriteAnimationClip.WrapMode.Once;
                    m_animator.Play(m_animName);
                }

                bInit = true;
            }
        }

        /// <summary>
        /// Waits each frame until the sprite exists and has a CurrentSprite, then applies the flag
        /// once.
        /// </summary>
        private IEnumerator CoroutineSetFlipX(bool flag)
        {
          
            bool bInit = false;
            while (!bInit)
            {
                if (!m_tk2dSprite || m_tk2dSprite.CurrentSprite == null)
                {
                    yield return null;
                    continue;
                }

                m_tk2dSprite.FlipX = flag;
                bInit = true;
            }
        }

		private void OnEventTrigger(tk2dSpriteAnimator animator , tk2dSpriteAnimationClip clip , int frameId)
		{
            // frameId indexes the clip's frame array directly; a null frame sends nothing to the
            // handlers.
            tk2dSpriteAnimationFrame frame = clip.frames[frameId];
            if (frame == null)
                return;

		    if (m_animationEventTriggered != null)
		        m_animationEventTriggered(clip.name, frame.eventInfo);
		}
		
		private void OnComplete(tk2dSpriteAnimator animator , tk2dSpriteAnimationClip clip )
		{
            if (m_animationCompleted != null)
                m_animationCompleted(clip.name);
		}

        public void SetSpeed(float speed)
        {
            if (!m_animator)
                return;
            // The value goes straight to the animator's ClipFps without any scaling.
            m_animator.ClipFps = speed;
        }
        public bool IsPause()
        {
            return m_animator.Paused;
        }

        public bool IsPlaying(string name)
        {
            if (!m_animator)
                return false;
            return m_animator.IsPlaying(name);
        }

        public void Play(string name)
        {
            Play(name, dalmetorAnimator.WrapMode.Loop);
        }

        public void Play(string name, dalmetorAnimator.WrapMode mode)
        {
            Play(name, mode, null);
        }

        public void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted)
        {
            Play(name, mode, aniCompleted, null);
        }

        public void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            Play(name, mode, aniCompleted, aniEventTriggered , false);
        }

        /// <summary>
        /// Assigning with = replaces every handler on the animator's events, including Init's
        /// subscriptions and those of any earlier Play call. The wrappers call OnEventTrigger and
        /// OnComplete, so handlers from the Register methods still fire. For frame events the
        /// shared handlers run before the per-call one, while on completion the per-call handler
        /// runs first.
        /// </summary>
        public void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch)
        {
            if (!m_animator)
                return;
            string preClipName = m_animator.CurrentClip != null ? m_animator.CurrentClip.name : string.Empty;
            m_animator.AnimationEventTriggered = (Animator, clip, frameId) =>
            {
                OnEventTrigger(Animator, clip, frameId);
                tk2dSpriteAnimationFrame frame = clip.frames[frameId];
                if(frame == null)
                    return;

                if (aniEventTriggered != null)
                    aniEventTriggered(clip.name , frame.eventInfo);
            };

            m_animator.AnimationCompleted = (Animator, clip) =>
            {
                if (aniCompleted != null) 
                    aniCompleted(clip.name);
                OnComplete(Animator, clip);
            };


            // The new event wrappers are already attached when a missing clip makes this return
            // after logging, so they stay in place even though nothing plays.
            tk2dSpriteAnimationClip targetClip = m_animator.GetClipByName(name);
            if (targetClip == null)
            {
                UnityEngine.Debug.LogError("the clip is null ani name " + name + "  " + m_root.name);
                return;
            }
            // The cast maps by underlying value, so dalmetorAnimator.WrapMode members must carry
            // the same numbers as tk2d's WrapMode members. As in CoroutinePlayAnimatoin, the mode
            // is set on the clip shared through the cached library.
            targetClip.wrapMode = (tk2dSpriteAnimationClip.WrapMode)mode;

            m_animator.Play(name);
        }

        /// <summary>
        /// Follows the same handler replacement and wrap-mode rules as the five-argument Play, but
        /// starts from the given frame index.
        /// </summary>
        public void PlayFromFrame(string name, int frame, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            if (!m_animator)
                return;
            m_animator.AnimationEventTriggered = (Animator, clip, frameId) =>
            {
                OnEventTrigger(Animator, clip, frameId);
                tk2dSpriteAnimationFrame clipFrame = clip.frames[frameId];
                if (clipFrame == null)
                    return;
                if (aniEventTriggered != null)
                    aniEventTriggered(clip.name, clipFrame.eventInfo);
            };
            
            m_animator.AnimationCompleted = (Animator, clip) =>
            {
                if (aniCompleted != null)
                    aniCompleted(clip.name);
                OnComplete(Animator, clip);
            };
            
            tk2dSpriteAnimationClip clipr = m_animator.GetClipByName(name);
            if (clipr == null)
            {
                UnityEngine.Debug.LogError("the clip is null ani name " + name);
                return;
            }
            clipr.wrapMode = (tk2dSpriteAnimationClip.WrapMode)mode;

            m_animator.PlayFromFrame(name, frame);
        }

        public void Pause()
        {
            if (!m_animator)
                return;
            m_animator.Pause();
        }

        public void Resume()
        {
            if (!m_animator)
                return;
            m_animator.Resume();
        }

        public void Load(string collectName, Action callback)
        {
            Init(collectName,callback);
        }

        [Obsolete]public bool ContainsClip(string clipName)
        {
            if (!m_animator)
                return false;

            tk2dSpriteAnimationClip clip = m_animator.GetClipByName(clipName);
            if (clip == null || clip.Empty)
                return false;

            return true;
        }

        private void RefreshColor()
        {
            if (m_tk2dSprite == null)
                return;
            m_tk2dSprite.color = m_color;
        }

        private void RefreshScale()
        {
            if (m_tk2dSprite == null)
                return;
            m_tk2dSprite.scale = m_scale;
        }

        public void PlayAutomatically(bool automatically) { }

		/// <summary>
		/// Destroys the child before the root. Once the root is gone, a library arriving later
		/// makes Init's callback return at its !m_root check. The nulled fields also make guarded
		/// methods such as Pause and IsPlaying do nothing.
		/// </summary>
		public void Destroy()
		{
            if (m_gObj)
            {
                UnityEngine.GameObject.Destroy(m_gObj);
            }
            if (m_root)
                UnityEngine.GameObject.Destroy(m_root);
            m_animator = null;
            m_tk2dSprite = null;
		}

        /// <summary>
        /// 添加COS装载动画
        /// </summary>
        /// <param name="bundleName">spirte collection asset bundle name</param>
        public void CosPlayFigure(string bundleName, Action finishLoadedHandler)
        {
        }

        /// <summary>
        /// 添加精灵动画
        /// </summary>
        /// <param name="bundleName">spirte collection asset bundle name</param>
        public void SimpleFigure(string bundleName)
        {
        }
    }
}
