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
		this.transform.Rotate((float)xAxis * Time.deltaTime * speed, (float)yAxis * Time.deltaTime * speed, (float)zAxis * Time.deltaTime * speed, Space.Self);
	}

	public virtual void Main()
	{
	}
}
