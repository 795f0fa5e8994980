/*
 * Relays animation event messages to one-shot callbacks: "end" and "flyNext" each run their
 * delegate once, then clear it.
 */
using UnityEngine;

public class AniEvent : MonoBehaviour
{
	public delegate void EndEvent();
	public EndEvent EndCallback;
	public EndEvent FlyNextCallback;
	
	void Msg(string msg)
	{
		if(msg == "end"){
			if(EndCallback != null){
				EndCallback();
				EndCallback = null;
			}
		}else if(msg == "flyNext"){
			if(FlyNextCallback != null){
				FlyNextCallback();
				FlyNextCallback = null;
			}
		}
	}
}
