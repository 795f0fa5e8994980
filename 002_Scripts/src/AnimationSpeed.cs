/*
 * Sets the playback speed of one named animation clip once, when the component starts.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationSpeed : MonoBehaviour
{
	public float playS;

	public string animName;

	public AnimationSpeed()
	{
		this.playS = 1f;
		this.animName = "Take 001";
	}

	public virtual void Start()
	{
		this.animation[animName].speed = this.playS;
	}

	public virtual void Main()
	{
	}
}
