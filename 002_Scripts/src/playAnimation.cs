/*
 * Plays the clip named by aniName on this object's Animation whenever playAni is called.
 */
using System;
using UnityEngine;

[Serializable]
public class playAnimation : MonoBehaviour
{
	public string aniName;

	public playAnimation()
	{
	}

	public virtual void playAni()
	{
		this.animation.Play(this.aniName);
	}

	public virtual void Main()
	{
	}
}
