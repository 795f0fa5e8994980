/*
 * A timer event whose public callback, on the shared Ins instance, runs on every trigger.
 */
using System;

public class NormalEvent : TimerEvent
{
	public Action CallbackEvent;

	public static NormalEvent Ins = new NormalEvent();
	
	public override void TriggerEvent()
	{ 
		if (CallbackEvent != null)
		{	
			CallbackEvent();
		}
		base.TriggerEvent();
	}
}
