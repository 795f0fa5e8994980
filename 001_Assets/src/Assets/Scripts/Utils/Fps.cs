/*
 * Measures a frame rate from the wall-clock time between consecutive Update calls and draws it in
 * the top-right corner.
 */
using System;
using UnityEngine;

public class Fps : MonoBehaviour
{
    public float fps = 60;

    /// <summary>
    /// −1 means no frame has been timed yet, so the first Update only records the time.
    /// </summary>
    private long m_lastTick = -1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_lastTick < 0)
        {
            m_lastTick = DateTime.Now.Ticks;
            return;
        }

        long delta = (DateTime.Now.Ticks - m_lastTick);
        // A zero-tick gap keeps the previous value, which avoids dividing by zero.
        if (delta > 0)
        {
            // A tick is 100 ns, so a second has 10,000,000 ticks. The division is on integers and
            // truncates: 166,667 ticks (about 16.7 ms) gives 59.
            fps = 10000000 / delta;
        }

        m_lastTick = DateTime.Now.Ticks;
    }

    void OnGUI()
    {
        // Draws in a 100×30 area anchored to the right edge of the screen.
        GUILayout.BeginArea(new Rect(Screen.width - 100, 0, 100, 30));
        GUILayout.Label("fps:" + fps);
        GUILayout.EndArea();
    }
}
