/*
 * Moves the object in world space each frame by its integer axis values times speed, then
 * schedules its destruction.
 */
using System;
using UnityEngine;

[Serializable]
public class movepos : MonoBehaviour
{
	public int speed;

	public int xzhou;

	public int yzhou;

	public int zzhou;

	public float destroyTime;

	public int xOver;

	public int yOver;

	public movepos()
	{
		this.speed = 10;
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		this.transform.Translate((float)xzhou*(float)speed * Time.deltaTime, (float)yzhou * (float)speed * Time.deltaTime, (float)zzhou * (float)speed * Time.deltaTime, Space.World);
		// Runs every frame; the earliest scheduled destroy removes the object destroyTime seconds
		// after its first Update.
		UnityEngine.Object.Destroy(this.gameObject, destroyTime);
	}

	public virtual void Main()
	{
	}
}
