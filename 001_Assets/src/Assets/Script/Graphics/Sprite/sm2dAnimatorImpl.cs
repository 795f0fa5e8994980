/*
 * Drives a SmoothMoves bone animation as a sprite figure. The asset is requested from
 * sm2dResManager and instantiated under m_root, from the object pool when
 * dalmetorSystem.UseObjPool is set, and its BoneAnimation takes play, speed, color and scale
 * requests. Scale, flip, color and speed are stored in fields first and pushed by the Refresh
 * methods, so values set before loading finishes are applied in CreateFigure. Each play bumps
 * m_playSerial, and a coroutine waits for a one-shot clip to stop before invoking the per-play
 * completion callback, dropping it if a newer play or a release has bumped the serial.
 */
using System;
using UnityEngine;
using System.Collections;
using SmoothMoves;
using UnityFramework.Runtime;

namespace dalmetor
{
    public class sm2dAnimatorImpl : sm2dSpriteImpl, Ipk2dAnimator
    {
        protected BoneAnimation m_animator;

        protected GameObject m_gObj;
        protected bool m_bPooled;

        /// <summary>
        /// Persistent handlers from the Register methods. PlayAnimation passes them on as the
        /// per-play callbacks.
        /// </summary>
        protected Action<string> m_animationCompleted;
        protected Action<string, string> m_animationEventTriggered;

        //当前播放的动画和它的回调
        private string m_animName = string.Empty;
        /// <summary>
        /// Incremented by each PlayFromTime and by ReleaseFigure. A waiting completion coroutine
        /// compares it with the value it captured to tell whether its play is still current.
        /// </summary>
        private int m_playSerial;
        private Action<string> m_playCompleted;
        private Action<string, string> m_playEventTriggered;

        /// <summary>
        /// Kept apart from the pause flag so Resume restores it, e.g. SetSpeed(2), Pause, Resume
        /// leaves the clip at speed 2.
        /// </summary>
        private float m_speed = 1f;
        private bool m_bPause;

        public override void Init(string bundleName, Action finishLoadedHandler)
        {
            sm2dResManager.ReqSpriteAnimation(bundleName, (GameObject animObj) =>
            {
                // The load callback can arrive after the root was destroyed. Unity's bool check is
                // false for a destroyed object, so nothing is created.
                if (!m_root)//检查对象是不被已经被删除，如果被删除则return返回
                    return;
                // A figure already exists, so a later load creates no duplicate. CosPlayFigure is
                // the path that replaces it.
                if (m_gObj != null)
                    return;
                if (animObj == null)
                    return;

                CreateFigure(bundleName, animObj);

                if (finishLoadedHandler != null)
                    finishLoadedHandler();
            });
        }

        /// <summary>
        /// 换装: 用另一个动画资源替换当前的
        /// </summary>
        public void CosPlayFigure(string bundleName, Action finishLoadedHandler)
        {
            sm2dResManager.ReqSpriteAnimation(bundleName, (GameObject animObj) =>
            {
                if (!m_root)
                    return;
                if (animObj == null)
                    return;

                // The old figure is released only once the new asset has arrived, so it stays
                // visible while loading.
                ReleaseFigure();
                CreateFigure(bundleName, animObj);

                if (finishLoadedHandler != null)
                    finishLoadedHandler();
            });
        }

        /// <summary>
        /// 添加精灵动画
        /// </summary>
        public void SimpleFigure(string bundleName)
        {
        }

        private void CreateFigure(string bundleName, GameObject animObj)
        {
            // The pool choice is stored per figure so ReleaseFigure destroys it through the same
            // path it was created with.
            m_bPooled = dalmetorSystem.UseObjPool;
            m_gObj = m_bPooled ? UFRuntime.Instantiate(animObj, true) : (GameObject)UnityEngine.Object.Instantiate(animObj);
            m_gObj.name = bundleName;
            m_gObj.transform.parent = m_root.transform;
            m_gObj.transform.localPosition = Vector3.zero;
            m_gObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            m_gObj.SetActive(true);
            // Applies the root's layer to the figure and its children so the same cameras and
            // masks render it.
            NGUITools.SetLayer(m_gObj, m_root.layer);

            // The BoneAnimation may sit on a child. If none is found, m_animator stays null and
            // the play and query methods return early.
            m_animator = m_gObj.GetComponentInChildren<BoneAnimation>();
            if (m_animator)
                m_animator.RegisterUserTriggerDelegate(OnUserTrigger);

            // Applies scale, flip and color that were set before the figure existed.
            RefreshScale();
            RefreshColor();
        }

        private void ReleaseFigure()
        {
            if (!m_gObj)
                return;
            if (m_animator)
                m_animator.UnregisterUserTriggerDelegate(OnUserTrigger);
            // Bumping the serial makes a pending completion coroutine exit without calling back.
            m_playSerial++;
            m_animator = null;

            //先移出, 同一帧里GetComponentsInChildren就找不到旧的了
            m_gObj.transform.parent = null;
            if (m_bPooled)
                UFRuntime.Destroy(m_gObj);
            else
                UnityEngine.Object.Destroy(m_gObj);
            m_gObj = null;
        }

        public void PlayAnimation(string animName)
        {
            PlayAnimation(animName, true);
        }

        public void PlayAnimation(string animName, bool isLoop)
        {
            // The registered handlers become this play's callbacks, captured now, so handlers
            // added later do not reach this play.
            Play(animName, isLoop ? dalmetorAnimator.WrapMode.Loop : dalmetorAnimator.WrapMode.Once, m_animationCompleted, m_animationEventTriggered);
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
            // RefreshScale does nothing before a figure exists. CreateFigure applies the stored
            // value later.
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
            m_bFlipX = value;
            RefreshScale();
        }

        public bool IsAnimationNullOrEmpty(string animName)
        {
            if (!m_animator)
                return true;

            if (string.IsNullOrEmpty(animName))
                return true;

            // The indexer yields null for a clip name the animation does not hold.
            return m_animator[animName] == null;
        }

        public void SetSpeed(float speed)
        {
            m_speed = speed;
            RefreshSpeed();
        }

        public bool IsPause()
        {
            return m_bPause;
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
            Play(name, mode, aniCompleted, aniEventTriggered, false);
        }

        public void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch)
        {
            // All Play overloads end here and start at time 0. The shorter ones default to looping
            // with no callbacks.
            PlayFromTime(name, 0f, mode, aniCompleted, aniEventTriggered);
        }

        public void PlayFromFrame(string name, int frame, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            if (!m_animator)
                return;
            AnimationState state = m_animator[name];
            if (state == null)
            {
                UnityEngine.Debug.LogError("the clip is null ani name " + name);
                return;
            }
            // Converts a frame into seconds with the clip's frame rate, e.g. frame 15 of a 30 fps
            // clip starts at 0.5 s.
            PlayFromTime(name, frame / state.clip.frameRate, mode, aniCompleted, aniEventTriggered);
        }

        private void PlayFromTime(string name, float time, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered)
        {
            if (!m_animator)
                return;
            AnimationState state = m_animator[name];
            if (state == null)
            {
                UnityEngine.Debug.LogError("the clip is null ani name " + name + "  " + m_root.name);
                return;
            }

            // Callbacks, name and serial are updated before the clip restarts, so RefreshSpeed and
            // OnUserTrigger already refer to this play.
            m_playCompleted = aniCompleted;
            m_playEventTriggered = aniEventTriggered;
            m_animName = name;
            m_bPause = false;
            int serial = ++m_playSerial;

            //从头(或指定时间)重新播放
            m_animator.Stop();
            // Once and Single map to Unity's Once. Every other mode plays as Loop.
            state.wrapMode = (mode == dalmetorAnimator.WrapMode.Once || mode == dalmetorAnimator.WrapMode.Single) ? UnityEngine.WrapMode.Once : UnityEngine.WrapMode.Loop;
            m_animator.Play(name);
            state.time = time;
            // Speed is stored per clip state, so the current speed or pause is applied to the
            // newly started state.
            RefreshSpeed();

            // Only one-shot clips get a completion wait. Looping clips do not report completion.
            if (state.wrapMode == UnityEngine.WrapMode.Once)
                m_entity.StartCoroutine(CoroutineWaitComplete(name, serial));
        }

        //SmoothMove没有播放完成的回调, 等动画停下来再通知
        private IEnumerator CoroutineWaitComplete(string name, int serial)
        {
            // Polls once per frame until the animator is gone, the serial changes or the clip
            // stops.
            while (m_animator && serial == m_playSerial && m_animator.IsPlaying(name))
                yield return null;

            // A stale or released play ends silently, so only the latest one-shot play reports
            // completion.
            if (!m_animator || serial != m_playSerial)
                yield break;

            if (m_playCompleted != null)
                m_playCompleted(name);
        }

        private void OnUserTrigger(UserTriggerEvent triggerEvent)
        {
            // Forwards the clip name and trigger tag to the current play's event callback only.
            if (m_playEventTriggered != null)
                m_playEventTriggered(triggerEvent.animationName, triggerEvent.tag);
        }

        public void Pause()
        {
            // Pause sets the state's speed to 0 instead of stopping, so Resume continues from the
            // same time.
            m_bPause = true;
            RefreshSpeed();
        }

        public void Resume()
        {
            m_bPause = false;
            RefreshSpeed();
        }

        public void Load(string collectName, Action callback)
        {
            // Behaves like Init and loads only when no figure exists yet.
            Init(collectName, callback);
        }

        public bool ContainsClip(string clipName)
        {
            if (!m_animator)
                return false;
            return m_animator[clipName] != null;
        }

        public void PlayAutomatically(bool automatically)
        {
            if (!m_animator)
                return;
            m_animator.playAutomatically = automatically;
        }

        private void RefreshSpeed()
        {
            if (!m_animator)
                return;
            // Only the clip last started through PlayFromTime receives the speed. Other states
            // keep their own.
            AnimationState state = m_animator[m_animName];
            if (state != null)
                state.speed = m_bPause ? 0f : m_speed;
        }

        private void RefreshColor()
        {
            if (!m_animator)
                return;
            m_animator.SetMeshColor(m_color);
        }

        private void RefreshScale()
        {
            if (!m_gObj)
                return;
            // The magnitude of x is kept and its sign comes from the flip flag: scale (-2, 1, 1)
            // gives x = 2 unflipped and x = -2 flipped.
            m_gObj.transform.localScale = new Vector3((m_bFlipX ? -1 : 1) * Mathf.Abs(m_scale.x), m_scale.y, m_scale.z);
        }

        public void Destroy()
        {
            if (m_gObj)
            {
                // Releasing first unregisters the trigger delegate and cancels any pending
                // completion wait.
                ReleaseFigure();
            }
            if (m_root)
                UnityEngine.Object.Destroy(m_root);
            m_animator = null;
        }
    }
}
