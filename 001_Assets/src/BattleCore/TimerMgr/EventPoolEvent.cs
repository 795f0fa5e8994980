/*
 * A timer event that runs its callback once and then clears it, so later triggers of a repeating
 * timer do nothing.
 */
using System;

public class EventPoolEvent : TimerEvent
{
    private Action m_CallbackEvent;
    public EventPoolEvent(Action callback) 
    {
        m_CallbackEvent = callback;
    }

    public override void TriggerEvent()
    {
		if (m_CallbackEvent != null)
		{
	        m_CallbackEvent();
			m_CallbackEvent = null;
		}
        base.TriggerEvent();
    }
}
