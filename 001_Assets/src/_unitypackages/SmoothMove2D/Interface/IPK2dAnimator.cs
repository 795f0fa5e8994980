using System;
using UnityEngine;

namespace dalmetor
{
    /// <summary>
    /// Extends Ipk2dSprite with animation playback: a PlayAnimation pair with a loop flag, Play
    /// overloads with the same signatures as IGameAnimation, PlayFromFrame, pause/resume, speed and
    /// state queries. Completion and event callbacks can either be registered through the
    /// Register/UnRegister handler pairs or passed per Play call. Two Load overloads coexist: this
    /// one takes only a collection name, and the inherited one also takes a sprite name.
    /// PlayFromFrame has no forceSwitch and requires every argument. CosPlayFigure reports loading
    /// through a callback, while SimpleFigure takes none.
    /// </summary>
    public interface Ipk2dAnimator : Ipk2dSprite
    {
        void PlayAnimation(String animName);
        void PlayAnimation(String animName, bool isLoop);

        /// <summary>
        /// Register Event Trigger Callback
        /// </summary>
        /// <param name="handler">the delegate = (param1=clipName,param2=params)</param>
        void RegisterEventTriggerHandler(Action<String, String> handler);
        void UnRegisterEventTriggerHandler(Action<String, String> handler);

        /// <summary>
        /// Register Complete Callback
        /// </summary>
        /// <param name="handler">the delegate = (param1=clipName)</param>
        void RegisterCompleteHandler(Action<String> handler);
        void UnRegisterCompleteHandler(Action<String> handler);

        bool IsAnimationNullOrEmpty(string animName);

        void SetSpeed(float speed);

        bool IsPause();

        bool IsPlaying(string name);

        void PlayAutomatically(bool automatically);

        void Play(string name);
        void Play(string name, dalmetorAnimator.WrapMode mode);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch);
        void PlayFromFrame(string name, int frame, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered);

        void Pause();

        void Resume();

        void Load(string collectName, Action callback);

        void CosPlayFigure(String bundleName, Action finishLoadedHandler);

        void SimpleFigure(String bundleName);

        Boolean ContainsClip(String clipName);

        void Destroy();
    }
}
