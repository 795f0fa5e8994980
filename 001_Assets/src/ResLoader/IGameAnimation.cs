/*
 * Declares an animation handle with orientation through AniLOR, positioning, parenting and
 * creation with a callback. Each Play overload adds one more argument: wrap mode, then completion
 * callback, then event callback, then forceSwitch.
 */
using System;
using UnityEngine;
using dalmetor;

namespace ResLoader
{
    /// <summary>
    /// Left or right orientation, produced either by rotation or by reflection.
    /// </summary>
    public enum AniLOR
    {
        LeftRotation,
        RightRotation,
        LeftReflect,
        RightReflect
    }

    public interface IGameAnimation
    {
        void Play(string name);
        void Play(string name, dalmetorAnimator.WrapMode mode);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered);
        void Play(string name, dalmetorAnimator.WrapMode mode, Action<string> aniCompleted, Action<string, string> aniEventTriggered, bool forceSwitch);
        void Pause();
        void Resume();
        /// <summary>
        /// Create takes a layer and signals completion through a parameterless callback.
        /// </summary>
        void Create(string name, int layer, Action callback);
        void SetAniLOR(AniLOR ori);
        void SetAniWorldPos(Vector3 worldPos);
        void SetAniLocalPos(Vector3 localPos);
        void SetParent(Transform parent);
        void Destroy();
    }
}
