/*
 * Spins the object about its own local axes each frame at a rate of axis value times speed.
 */
using System;
using UnityEngine;

[Serializable]
public class rotateAxis : MonoBehaviour
{
	public float speed;

	public float xAxis;

	public float yAxis;

	public float zAxis;

	public rotateAxis()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		// E.g. yAxis 90 with speed 2 gives 180 degrees per second about local Y.
		this.transform.Rotate(xAxis * Time.deltaTime * speed, yAxis * Time.deltaTime * speed, zAxis * Time.deltaTime * speed, Space.Self);
	}

	public virtual void Main()
	{
	}
}
