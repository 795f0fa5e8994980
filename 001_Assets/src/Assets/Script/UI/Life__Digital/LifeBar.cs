using UnityEngine;

/// <summary>
/// Red and Green are set on the template in the editor. DestroyLifeBar clears them on each clone.
/// </summary>
public class LifeBar : MonoBehaviour 
{
    public tk2dSprite Red;
    public tk2dSprite Green;
	// Use this for initialization
	void Start() 
    {
        
	}

    // Update is called once per frame
    void Update() 
    {
        
	}
}
