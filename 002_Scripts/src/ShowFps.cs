/*
 * Measures the frame rate over windows of about one second and shows it, with milliseconds per
 * frame, in a GUIText that it creates on first use and destroys on disable.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class ShowFps : MonoBehaviour
{
	private GUIText gui;

	private float updateInterval;

	private double lastInterval;

	private int frames;

	public ShowFps()
	{
		this.updateInterval = 1f;
	}

	public virtual void Start()
	{
		this.lastInterval = Time.realtimeSinceStartup;
		this.frames = 0;
	}

	public virtual void OnDisable()
	{
		if (!this.gui)
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(this.gui.gameObject);
	}

	public virtual void Update()
	{
		frames++;
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		// Frames accumulate until more than updateInterval seconds of real time have passed, so
		// the text refreshes about once a second.
		if (realtimeSinceStartup <= lastInterval + updateInterval)
		{
			return;
		}
		if (!this.gui)
		{
			GameObject fpsDisplay = new GameObject("FPS Display", typeof(GUIText));
			fpsDisplay.transform.position = new Vector3(0.5f, 0.8f, -100);
			this.gui = fpsDisplay.guiText;
			this.gui.pixelOffset = new Vector2(5f, 55f);
			this.gui.anchor = TextAnchor.MiddleCenter;
			this.gui.fontStyle = FontStyle.Bold;
		}
		// E.g. 61 frames over 1.02 s give about 59.80 FPS, and the next line gives 16.7 ms; the
		// clamp there keeps a zero rate from dividing by zero.
		float fps = (float)((double)frames / (realtimeSinceStartup - lastInterval));
		float msPerFrame = 1000f / Mathf.Max(fps, 1E-05f);
		this.gui.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((msPerFrame).ToString("f1"), "ms "), (fps).ToString("f2")), "FPS");
		this.gui.fontSize = 50;
		// Start a new window so the next reading counts only the frames after this one.
		frames = 0;
		lastInterval = realtimeSinceStartup;
	}

	public virtual void Main()
	{
	}
}
