/*
 * Fires each named message once through EventCallback when the time since Start reaches its entry
 * in Times; pausing stops that clock.
 */
using System;
using UnityEngine;

public class FxAni : MonoBehaviour
{
    public string[] StrMsgs;
    public float[] Times;
    private bool[] Triggered;
    public Action<string> EventCallback;
    private float m_SinceActiveTimes;
    private bool m_Pause;
    public FxAni()
    {
    }

    private void Trigger(string str)
    {
        if (EventCallback != null)
        {
            EventCallback(str);
        }
    }

    void Start()
    {

        m_SinceActiveTimes = 0;
        if (StrMsgs != null)
        {
            // Triggered matches StrMsgs in length; a message with no Times entry never fires, and
            // extra Times entries are ignored.
            Triggered = new bool[StrMsgs.Length];
        }
    }

    private void Update()
    {
        if (EventCallback == null)
        {
            return;
        }
        if (m_Pause)
        {
            return;
        }
        if (Times == null)
        {
            return;
        }
        // The clock starts in Start and advances only while unpaused with a callback set, so a
        // callback assigned late fires every already-due message on its first frame.
        m_SinceActiveTimes += Time.deltaTime;
        for (int i = 0; i < StrMsgs.Length; ++i)
        {
            if (!Triggered[i])
            {
                if (Times.Length > i && Times[i] <= m_SinceActiveTimes)
                {
                    Trigger(StrMsgs[i]);
                    Triggered[i] = true;
                }
            }
        }
    }
    public void Pause()
    {
        m_Pause = true;
    }
    public void Resume()
    {
        m_Pause = false;
    }
}
