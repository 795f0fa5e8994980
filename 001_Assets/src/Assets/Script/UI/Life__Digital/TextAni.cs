/*
 * Floating text animation: the text pops in while rising, holds, then fades while drifting upward,
 * and the object is destroyed after two seconds.
 */
using UnityEngine;

public class TextAni : MonoBehaviour
{
    float m_AddTime = 0;

    tk2dTextMesh m_Text;

    public Vector3 Scale = Vector3.one;

    float m_MoveSpeed = 200;

    void Start()
    {
        m_Text = gameObject.GetComponent<tk2dTextMesh>();

        // The text starts invisible at zero scale, and Update grows it from the first frame.
        transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        m_AddTime += Time.deltaTime;

        if (m_AddTime > 2)
        {
            Destroy(gameObject);
            return;
        }

        // For the first 0.2 s the scale is Scale x t/0.3, so it reaches two thirds of Scale; the
        // last branch then snaps it to full size.
        if (m_AddTime < 0.2f)
        {
           
                transform.localScale = Scale * (m_AddTime / 0.3f);
            Vector3 p1=transform.localPosition;

            p1.y = p1.y + Time.deltaTime * 500;

            p1.z = p1.z + Time.deltaTime * 10;
            transform.localPosition = p1;
        }
        else if (m_AddTime > 1f)
        {
            Color c = m_Text.color;

            // Alpha falls linearly with time: just after t = 1 it is 0.4, so the fade starts
            // partly transparent, and at t = 1.5 it is 0.1.
            c.a = 1 - m_AddTime * 0.6f;
            m_Text.color = c;
            m_Text.Commit();
            Vector3 p1 = transform.localPosition;

            p1.y = p1.y + Time.deltaTime * m_MoveSpeed;
            p1.z = p1.z + Time.deltaTime * 10;
            transform.localPosition = p1;
        }
        else
        {
            transform.localScale = Scale;
        }
    }
}
