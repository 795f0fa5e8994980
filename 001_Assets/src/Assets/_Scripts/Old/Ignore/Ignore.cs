using UnityEngine;

/// <summary>
/// Component with no behaviour.
/// </summary>
public class Ignore : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
