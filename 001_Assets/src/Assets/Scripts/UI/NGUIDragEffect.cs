/*
 * Scrolls a paged strip by moving this component's own transform along x under drags, then eases
 * it to the chosen page after release. Drag shifts the transform and ResetPage picks m_destIdx
 * from its distance to the current page. Press(false) clears m_Adjust, so Update halves the
 * remaining gap each frame, then commits the page and fires callbacks. SetSlideEffect scales and
 * depth-offsets each page by its distance from the transform and updates an optional scroll bar.
 * SetHomePage sets the spacing, the effect flag and the total distance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NGUIDragEffect : MonoBehaviour
{
    public Transform m_DragCamera;

    public Transform m_DragTargets;

    /// <summary>
    /// The x spacing between the first two items. ResetPage divides by it to count pages.
    /// </summary>
    public float m_ItemDis;

    /// <summary>
    /// Span from the first item to the last. SetHomePage sets it, and SetSlideEffect divides by it
    /// for the scroll bar.
    /// </summary>
    private float m_TotalDistance = 0f;
    public float m_MaxScale = 1.0f;

    public float m_MinScale = 0.5f;

    /// <summary>
    /// Multiplied by the negated drag delta, so the transform moves against the pointer; a 0 on an
    /// axis locks that axis.
    /// </summary>
    public Vector2 m_Scale = Vector2.one;

    /// <summary>
    /// When m_DragTargets is set, Awake replaces this list with its children.
    /// </summary>
    public List<Transform> m_Items = new List<Transform>();

    /// <summary>
    /// Depth per unit of scale: SetSlideEffect sets each item's z to −scale × m_ZOffset.
    /// </summary>
    public int m_ZOffset = 50;

    public Action<int> m_CallbackPage;

    /// <summary>
    /// Gets the old index just before m_currentIdx changes.
    /// </summary>
    public Action<int> OnPrePageChange;

    public Action AdjustMoveCallback;

    public Action MoveCallback;

    public UIScrollBar HorizontalBar;

    public bool ResetIdx = false;

    private UIRoot mRoot;

    /// <summary>
    /// Only SetHomePage sets this, and only when there is more than one item. Until then
    /// SetSlideEffect does nothing.
    /// </summary>
    private bool m_HasEffect = false;

    /// <summary>
    /// m_currentIdx is the committed page and m_destIdx the page the strip is easing toward.
    /// </summary>
    private int m_currentIdx = 0;
    private int m_destIdx = 0;

    /// <summary>
    /// True while pressed and after a snap completes; false means Update is easing. It starts true,
    /// so nothing eases before the first release.
    /// </summary>
    private bool m_Adjust = true;

    public int CurIdx
    {
        get
        {
            return m_currentIdx;
        }
    }

    public Transform CurrPage
    {
        get
        {
            // Returns null for an index outside the list, which covers an empty list.
            if (m_currentIdx < 0 || m_currentIdx > m_Items.Count - 1) return null;
            return m_Items[m_currentIdx];
        }
    }

    public Transform DestPage
    {
        get
        {
            if (m_destIdx < 0 || m_destIdx > m_Items.Count - 1) return null;
            return m_Items[m_destIdx];
        }
    }

    void Awake()
    {
        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);

        if (m_DragTargets != null)
        {
            //配置2个参数需要添加到列表里面去
            m_Items.Clear();
            for (int i = 0; i < m_DragTargets.childCount; i++)
            {
                m_Items.Add(m_DragTargets.GetChild(i));
            }
        }

        if (m_Items.Count > 1)
        {
            m_ItemDis = Mathf.Abs(m_Items[0].transform.localPosition.x - m_Items[1].transform.localPosition.x); 
        }
    }

    void Update()
    {
        //刷新特效的缩放
        if (ResetIdx)
        {
            // The flag is cleared first, so SetHomePage(0) runs once per request.
            ResetIdx = false;
            SetHomePage(0);
        }

        if (m_Items.Count <= 0) return;
        if (DestPage == null) return;

        if (!m_Adjust)
        {
            // The strip counts as on a page when this transform's x equals that page's x.
            float delta = this.transform.localPosition.x - DestPage.localPosition.x;
            if (Mathf.Abs(delta) < 0.01f) //list move finish
            {
                m_Adjust = true;
                if (OnPrePageChange != null)
                {
                    // Fires before the index update, so it sees the page being left.
                    OnPrePageChange(m_currentIdx);
                }
                m_currentIdx = m_destIdx;

                //移动完成后回调
                if (m_CallbackPage != null)
                {
                    m_CallbackPage(m_destIdx);
                }
            }
            else
            {
                // Lerp(delta, 0, 0.5) is delta/2, so each frame closes half the gap. From 80 units
                // the gap goes 40, 20, 10, and so on, taking about 13 frames to fall under 0.01.
                float step = Mathf.Lerp(delta, 0.0f, 0.5f);
                this.transform.localPosition = new Vector3(this.transform.localPosition.x - step, this.transform.localPosition.y, this.transform.localPosition.z);
                SetSlideEffect();
            }
        }
    }

    public void Drag(Vector2 delta)
    {
        if(m_Items.Count <= 0) return;
        if (MoveCallback != null)
        {
            MoveCallback();
        }

        // UICamera.currentTouch must exist, so Drag is meant to run from an NGUI drag event.
        // BasedOnDelta makes NGUI send the click only if the touch barely moved.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
        if (mRoot != null)
        {
            delta = delta * mRoot.pixelSizeAdjustment;
        }

        Vector2 offset = Vector2.Scale(delta, -m_Scale);
        transform.localPosition += new Vector3(offset.x, offset.y, 0f);

        SetSlideEffect();

        // The destination is re-picked on every drag step from the total distance to the current
        // page.
        ResetPage();
    }

    /// <summary>
    /// True if the drag event is happening.
    /// </summary>
    public void Press(bool isPressed)
    {
        // Pressing pauses the easing in Update, and releasing starts it.
        m_Adjust = isPressed;
        if (!m_Adjust && AdjustMoveCallback != null)
        {
            AdjustMoveCallback();
        }
    }

    public void SetHomePage(int index)
    {
        if (index < 0 || index >= m_Items.Count)
        {
            Debug.Log("index is out of range");
            return;
        }
        if (m_Items.Count > 1)
        {
            m_HasEffect = true;
            this.m_ItemDis = Mathf.Abs(m_Items[0].transform.localPosition.x - m_Items[1].transform.localPosition.x);
        }
        else
        {
            m_HasEffect = false;
            this.m_ItemDis = 0;
        }

        if (HorizontalBar != null)
        {
            NGUITools.SetActive(HorizontalBar.gameObject, m_HasEffect);
        }

        m_currentIdx = m_destIdx = index;

        // Centres a page by moving this transform to the page's x. y and z are reset to 0.
        this.transform.localPosition = new Vector3(m_Items[m_currentIdx].transform.localPosition.x, 0, 0);
        m_TotalDistance = m_ItemDis * (m_Items.Count - 1);
        ResetPage();
        SetSlideEffect();

        if(m_CallbackPage != null)
        {
            m_CallbackPage(index);
        }        
    }

    void ResetPage()
    {
        // Within ±10 units of the current page the destination stays as it was. Beyond that, at
        // least one page is counted. Example: with spacing 300, −50 gives count 1 (one page back)
        // and −350 gives count 2.
        float scrlpos = this.transform.localPosition.x - CurrPage.localPosition.x;
        if (scrlpos < -10f)
        {
            int count = (int)(Mathf.Abs(scrlpos) / m_ItemDis + 1);
            m_destIdx = Math.Max(0, m_currentIdx - count);
        }
        else if (scrlpos > 10f)
        {
            int count = (int)(Mathf.Abs(scrlpos) / m_ItemDis + 1);
            // Clamped to the last item going forward, just as the line above clamps to 0 going
            // back.
            m_destIdx = (m_currentIdx + count < 0) ? 0 : Math.Min(m_Items.Count - 1, m_currentIdx + count);
        }
    }

    /// <summary>
    /// Returns the item's position in m_Items, or m_Items.Count when it is absent.
    /// </summary>
    int GetItemIndex(Transform item)
    {
        int i = 0;
        foreach (var targetItem in m_Items)
        {
            if (item == targetItem)
            {
                return i;
            }
            i++;
        }
        return i;
    }

    void SetSlideEffect()
    {
        if (!m_HasEffect) return;
        for (int i = 0; i < m_Items.Count; i++)
        {
            Transform itemTranstorm = m_Items[i];

            float offset = Mathf.Abs(this.transform.localPosition.x - itemTranstorm.localPosition.x);
            // The centred item gets scale 1 and one spacing away gives m_MinScale. Example: with
            // the default 0.5, half a spacing gives 0.75 and two spacings give 0.
            float scale = (1f - offset / m_ItemDis * (1 - m_MinScale));
            itemTranstorm.localScale = new Vector3(scale, scale, 1f);
            // Bigger items get a larger negative z, in proportion to m_ZOffset.
            itemTranstorm.localPosition = new Vector3(itemTranstorm.localPosition.x, itemTranstorm.localPosition.y, -(scale) * m_ZOffset);
        }
        if(m_Items.Count > 0 && HorizontalBar != null)
        {
            // This line runs only when m_HasEffect is true, which means SetHomePage found more
            // than one item and set m_TotalDistance.
            HorizontalBar.scrollValue = Mathf.Abs(this.transform.localPosition.x - m_Items[0].localPosition.x) / m_TotalDistance;
            // The handle covers one item's share of the bar, for example 0.25 with four items.
            HorizontalBar.barSize = 1.0f / m_Items.Count;
        }
    }
}
