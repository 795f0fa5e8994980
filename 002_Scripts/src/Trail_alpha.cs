/*
 * Copies the tint color into the trail's material every frame, so changes to TintColor show up at
 * once.
 */
using System;
using UnityEngine;

[Serializable]
public class Trail_alpha : MonoBehaviour
{
	public TrailRenderer Trail;
    public Color TintColor;

	public Trail_alpha()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		this.Trail.material.SetColor("_TintColor", this.TintColor);
	}

	public virtual void Main()
	{
	}
}
