/*
 * Turns iTween's oncomplete and onupdate messages on this object into calls to the two delegates,
 * passing the GameObject on completion and the tweened value on update. A delegate that is not set
 * drops the message.
 */
using System;
using UnityEngine;

/// <summary>
/// 接收iTween的回调消息("oncomplete"/"onupdate"), 转给委托
/// </summary>
public class itweenCompleteScript : MonoBehaviour
{
    public Action<GameObject> onTweenCompleted;
    public Action<float> onTweenUpdate;

    void oncomplete()
    {
        if (onTweenCompleted != null)
        {
            onTweenCompleted(gameObject);
        }
    }

    void onupdate(float value)
    {
        if (onTweenUpdate != null)
        {
            onTweenUpdate(value);
        }
    }
}
