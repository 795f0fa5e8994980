using UnityEngine;  

/// <summary>
/// Once CDTime drops below zero, CallBack fires on every later frame, because nothing resets
/// CDTime.
/// </summary>
public class AutoFlyScript : MonoBehaviour
{
    public System.Action CallBack;
    public float CDTime = 10000f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        CDTime -= Time.deltaTime;
        if (CDTime < 0.0f)
        {
            if (CallBack != null)
            {
                CallBack();
            }
        }
    }
}
