/*
 * A timer event that passes Param to its callback once; afterwards the callback is cleared, Param
 * is kept, and Ins is shared.
 */
using System;

public class OneParamEvent : TimerEvent
{

	public Action<object> CallbackEvent{get;set;}

	public object Param{get;set;}

	public static OneParamEvent Ins = new OneParamEvent();

	public override void TriggerEvent()
	{
		if (CallbackEvent != null)
		{
			CallbackEvent(Param);
			CallbackEvent = null;
		}
		base.TriggerEvent();
	}
}
