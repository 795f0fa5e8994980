using UnityEngine;
using System;

/// <summary>
/// Plays a tileX by tileY sprite sheet, 40 frames by default, by shifting the main texture's
/// offset.
/// </summary>
public class TextureAnimation : MonoBehaviour 
{
	public int uvAnimationTileX = 8;
	public int uvAnimationTileY = 5;
	public float framesPerSecond = 10.0f;
    public bool isRandom = false;
	private bool pause = false;
    private System.Random rand = new System.Random();
    private int lastTime = 0;

	// Update is called once per frame
	private void Update() 
	{
		if (pause)
			return;
		// Calculate index
        int index = Mathf.RoundToInt(Time.time * framesPerSecond);
        // The material is touched only when the rounded frame index changes.
        if (index == lastTime)
        {
            return;
        }
        lastTime = index;
        // System.Random.Next is never negative, so the modulo below stays a valid frame.
        int phaseMax = isRandom ? rand.Next() : lastTime;
        // repeat when exhausting all frames
        phaseMax = phaseMax % (uvAnimationTileX * uvAnimationTileY);

        // Size of every tile
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

        // split into horizontal and vertical index
        var uIndex = phaseMax % uvAnimationTileX;
        // For example, 8 x 5 tiles and frame 13 give u 5 and v 1, so the offset is (0.625, 0.6).
        var vIndex = phaseMax / uvAnimationTileX;

        // build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        Vector2 offset = new Vector2(uIndex * size.x, 1.0f - size.y - vIndex * size.y);

		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", size);
	}
	
	public void Pause() 
	{
		pause = true;
	}
	
	public void Resume() 
	{
		pause = false;
	}
}
