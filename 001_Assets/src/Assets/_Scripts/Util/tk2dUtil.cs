/*
 * Creates named GameObjects on a given layer that carry a tk2d sprite, optionally with an
 * animator, and returns the added component.
 */
using UnityEngine;

public class tk2dUtil
{
	public static tk2dSpriteAnimator CreateTk2dAnimator(string name, int layer)
	{
		GameObject obj = new GameObject(name)
		{
			layer = layer
		};
		obj.transform.localScale = Vector3.one;
		obj.AddComponent<tk2dSprite>();
		return obj.AddComponent<tk2dSpriteAnimator>();
	}

	public static tk2dSprite CreateTk2dSprite(string name, int layer)
	{
		return new GameObject(name)
		{
			layer = layer
		}.AddComponent<tk2dSprite>();
	}
}
