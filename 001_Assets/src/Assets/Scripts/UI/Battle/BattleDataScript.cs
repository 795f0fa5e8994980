/*
 * Animates a number label and a bar so they count up to labValue after ExeAni is called. Awake
 * records the bar's full width. Update then raises the shown value by maxLabValue per second,
 * stops at labValue and scales the bar by the value's share of maxLabValue.
 */
using UnityEngine;

public class BattleDataScript : MonoBehaviour
{
    public HeroIconScript heroScript;
    public Transform heroParent;
    public float heroIconScale = 0.6f;
    public UISprite dataBar;
    public UILabel dataLab;

    public float labValue = 0f;
    public float maxLabValue = 0f;
    private float m_CurLabValue = 0f;
    private float m_BarMaxValue = 0f;
    private bool m_Update = false;

    private void Awake()
    {
        // The bar's inspector x scale counts as its full width, so the bar must start at full size
        // when Awake runs.
        m_BarMaxValue = dataBar.transform.localScale.x;
        m_Update = false;
    }

    private void Update()
    {
        if (!m_Update)
            return;

        // The rate is maxLabValue per second, so a full bar always takes one second. Example: with
        // maxLabValue 200 and labValue 50, the count stops after 0.25 s with the bar at a quarter
        // of its width.
        m_CurLabValue += (Time.deltaTime * maxLabValue);
        if (m_CurLabValue >= this.labValue)
        {
            // Clamping lands exactly on labValue and ends the animation. m_CurLabValue is not
            // reset, so a later ExeAni continues from this value.
            m_CurLabValue = this.labValue;
            m_Update = false;
        }
        dataLab.text = ((int)m_CurLabValue).ToString();
        float fRate = m_CurLabValue / maxLabValue;
        float fValue = fRate * m_BarMaxValue;
        // When maxLabValue and the value are both 0, 0/0 gives NaN; this keeps NaN out of
        // localScale.
        if (float.IsNaN(fValue))
            fValue = 0;

        dataBar.transform.localScale = new Vector3(fValue, dataBar.transform.localScale.y, 1);
    }

    public void ExeAni()
    {
        // Update reads labValue and maxLabValue every frame, so both should be set before this
        // call.
        m_Update = true;
    }
}
