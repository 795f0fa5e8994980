/*
 * Scrolls the main texture offset along U, V or both, setting it to speed times elapsed game time.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class uvAnimation : MonoBehaviour
{
	public float speed;

	public bool uAxis;

	public bool vAxis;

	public float xoffset;

	public float yoffset;

	public uvAnimation()
	{
		this.speed = 0.5f;
	}

	public virtual void Update()
	{
		if (uAxis)
		{
			this.xoffset = Time.time * speed;
			// Writing to sharedMaterial moves the texture on every object that uses this material,
			// not just this one.
			this.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(xoffset, yoffset));
		}
		if (!vAxis)
		{
			return;
		}
		this.yoffset = Time.time * speed;
		if (!this.renderer)
		{
			return;
		}
		this.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(xoffset, yoffset));
	}

	public virtual void Main()
	{
	}
}
