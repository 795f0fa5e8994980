/*
 * Counts time down each frame and destroys the object once the remaining time drops below zero.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoDestroy : MonoBehaviour
{
	public float time;

	public AutoDestroy()
	{
	}

	public virtual void Update()
	{
		time -= Time.deltaTime;
		if (time >= 0)
		{
			return;
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}
}
