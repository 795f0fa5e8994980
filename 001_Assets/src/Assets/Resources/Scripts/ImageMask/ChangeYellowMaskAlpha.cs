/*
 * Fades a shader's _Alpha on the clipped copy of this UITexture's material down from 1 to 0 and
 * back up, two seconds each way, without stopping.
 */
using UnityEngine;

public class ChangeYellowMaskAlpha : MonoBehaviour
{
    Material m_mat;
    Material m_clipedMat;

    bool m_add = false;

    float alpha = 1.0f;
    float duration = 2.0f;


	// Use this for initialization
	void Start ()
    {
        m_mat = GetComponent<UITexture>().material;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(m_add)
        {
            alpha += Time.deltaTime / duration;
        }
        else
        {
            alpha -= Time.deltaTime / duration;
        }


        // At each end alpha is clamped and the direction flips. Example: fading in at 0.99 with a
        // 0.04 s frame gives 0.99 + 0.04 / 2 = 1.01, which is clamped to 1, and fading starts.
        if(alpha > 1.0f)
        {
            alpha = 1.0f;
            m_add = false;
        }
        else if(alpha < 0.0f)
        {
            alpha = 0.0f;
            m_add = true;
        }
        // Until a draw call using m_mat is found, alpha keeps moving each frame but nothing is
        // written to a material.
        if(m_clipedMat == null)
        {
            FindClipedMaterial();
        }
        else
        {
            m_clipedMat.SetFloat("_Alpha", alpha);
        }
	}

    void FindClipedMaterial()
    {
        UIPanel panel = GetComponent<UITexture>().panel;

        if (panel && m_mat)
        {
            foreach(UIDrawCall drawCall in panel.drawCalls)
            {
                if (drawCall.material == m_mat)
                {
                    m_clipedMat = drawCall.clipedMaterial;
                    break;
                }
            }
        }
    }

    void OnDestroy()
    {
        m_clipedMat = null;
        m_mat = null;
    }
}
