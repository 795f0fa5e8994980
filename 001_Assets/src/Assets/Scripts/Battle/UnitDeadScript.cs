/*
 * Fades out a defeated unit's visuals and then removes itself. Update adds up elapsed time, and
 * nothing changes for the first 2 seconds. On the first frame past 2 seconds, InitAlphaData
 * records every tk2d sprite, renderer and bone animation under the object along with their
 * starting colours. Each later frame lowers those alphas until 5 seconds have passed, when the
 * component destroys itself while the GameObject stays.
 */
using UnityEngine;
using SmoothMoves;

public class UnitDeadScript : MonoBehaviour
{
    private float m_AddupTime;
    private tk2dSprite[] m_tk2dSprites;
    private Color[] m_tkColors;

    private Renderer[] m_render;
    private Color[] m_colors;

    private Color m_smColor;
    private BoneAnimation m_smAnimator;

    /// <summary>
    /// Set on the first fading frame so the component lookups in InitAlphaData run once. The colour
    /// arrays stay null until then, which is why the fade loops sit only in the 2 to 5 second
    /// branch.
    /// </summary>
    private bool m_StartAlpha;
    // Use this for initialization
    void Start()
    {
        m_StartAlpha = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_AddupTime += Time.deltaTime;
        if (m_AddupTime > 5.0f)
        {
            GameObject.Destroy(this);
        }
        else if (m_AddupTime > 2.0f)
        {
            if (!m_StartAlpha)
            {
                m_StartAlpha = true;
                InitAlphaData();
            }
            for (int i = 0; i < m_tkColors.Length; ++i)
            {
                // Sprites lose 1 alpha per second, so a sprite that starts at alpha 1 is fully
                // clear about 1 second into the fade, at roughly 3 seconds in total.
                m_tkColors[i].a -= (Time.deltaTime * 1f);
                if (m_tkColors[i].a <= 0.0f)
                {
                    m_tkColors[i].a = 0.0f;
                }
                m_tk2dSprites[i].color = m_tkColors[i];
            }
            for (int i = 0; i < m_colors.Length; ++i)
            {
                if (!m_render[i])
                {
                    continue;
                }
                // 判断一下, 如果是 tk2dSprite 已经被处理过了，这里就不再处理了
                if (m_render[i].gameObject.GetComponent<tk2dSprite>() != null)
                {
                    continue;
                }
                // Other renderers fade more slowly, at 0.8 per second, so an alpha of 1 reaches 0
                // after 1.25 seconds. The value is written to the _TintColor of each material on
                // the renderer.
                m_colors[i].a -= (Time.deltaTime * 0.8f);
                if (m_colors[i].a <= 0.0f)
                {
                    m_colors[i].a = 0.0f;
                }
                foreach (Material mterial in m_render[i].materials)
                {

                    mterial.SetColor("_TintColor", m_colors[i]);
                }
            }

            if (m_smAnimator)
            {
                m_smColor.a -= (Time.deltaTime * 0.8f);
                if (m_smColor.a <= 0.0f)
                {
                    m_smColor.a = 0.0f;
                }
                m_smAnimator.SetMeshColor(m_smColor);
            }
        }
    }

    void InitAlphaData()
    {
        m_tk2dSprites = gameObject.GetComponentsInChildren<tk2dSprite>(true);
        m_render = gameObject.GetComponentsInChildren<Renderer>(true);
        m_smAnimator = gameObject.GetComponentInChildren<BoneAnimation>();
        if (m_smAnimator)
        {
            m_smColor = m_smAnimator.mMeshColor;
        }

        m_tkColors = new Color[m_tk2dSprites.Length];
        for (int i = 0; i < m_tkColors.Length; ++i)
        {
            m_tkColors[i] = m_tk2dSprites[i].color;
        }

        // m_colors is indexed in step with m_render. Entries for tk2d sprite renderers keep the
        // default colour because Update skips those same renderers.
        m_colors = new Color[m_render.Length];
        for (int i = 0; i < m_render.Length; ++i)
        {
            // 判断一下, 如果是 tk2dSprite 已经被处理过了，这里就不再处理了
            if (m_render[i].gameObject.GetComponent<tk2dSprite>() != null)
            {
                continue;
            }
            m_colors[i] = m_render[i].material.GetColor("_TintColor");
        }
    }
}
