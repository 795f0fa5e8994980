/*
* 通用接口：
* 1.用于检测ani播放
* 2.用于检测vfx播放
* 3.用于主角动画播放
*/

using UnityEngine;



interface ITk2dAniCallback
{
  
    void AnimationCompleted(string clipName);

    /// <summary>
    /// Event callbacks receive the clip name plus an info string.
    /// </summary>
    void AnimationEventTriggered(string clipName, string info);
}
