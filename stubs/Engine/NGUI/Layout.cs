// Stand-ins for NGUI 2.x's layout and scrolling: UIGrid, UITable, UIDraggablePanel,
// UIDragPanelContents and UICenterOnChild. They move transforms as NGUI's do; nothing is drawn.
// Written for this project from the game's calls; not NGUI's code.
using System;
using System.Collections.Generic;
using UnityEngine;

// Lays out the children in cells, row by row (Horizontal) or column by column (Vertical).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;
    public bool sorted;
    public bool hideInactive = true;

    [NonSerialized] bool mStarted;

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Before Start it only asks for a reposition then.
    public void Reposition()
    {
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || NGUITools.GetActive(t.gameObject)) list.Add(t);
        if (sorted) list.Sort(NGUIMath.CompareByName);
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.RecalculateBounds();
    }
}

// Lays out the children one under another (columns = 0) or in rows of 'columns', each cell as big
// as the child's widgets, 'padding' around each.
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;
    public bool repositionNow;

    [NonSerialized] bool mStarted;

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || NGUITools.GetActive(t.gameObject)) list.Add(t);
        if (sorted) list.Sort(NGUIMath.CompareByName);

        int cols = columns > 0 ? columns : 1;
        var bounds = new Bounds[list.Count];
        var colWidth = new float[cols];
        var rowHeight = new float[(list.Count + cols - 1) / cols];
        for (int i = 0; i < list.Count; i++)
        {
            bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float y = 0f;
        for (int row = 0; row < rowHeight.Length; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols && row * cols + col < list.Count; col++)
            {
                int i = row * cols + col;
                Bounds b = bounds[i];
                Vector3 pos = list[i].localPosition;
                pos.x = x + padding.x - b.min.x;
                pos.y = -(y + padding.y) - b.max.y;
                list[i].localPosition = pos;
                x += colWidth[col] + padding.x * 2f;
            }
            y += rowHeight[row] + padding.y * 2f;
        }
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null) drag.RecalculateBounds();
    }
}

// Moves its panel's content with the touch, keeping the clipped area where it is on screen. No
// momentum: the content follows the touch and stops with it.
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    // Which axes the content moves on.
    public Vector3 scale = Vector3.one;
    // Mouse-wheel scrolling speed; 0 turns it off.
    public float scrollWheelFactor;
    // Where ResetPosition puts the content: (0, 0) its top-left corner at the clip area's.
    public Vector2 relativePositionOnReset = Vector2.zero;
    // This game's addition to its NGUI copy: measure the bounds on the panel. Kept.
    public bool calcBoundsUsingPanel;

    [NonSerialized] public OnDragFinished onDragFinished;

    [NonSerialized] UIScrollBar mVertical;
    [NonSerialized] bool mCalculatedBounds;
    [NonSerialized] Bounds mBounds;

    // The vertical scroll bar. A prefab links it; a view bundle here cannot, so when unset it is the
    // UIScrollBar on an object named "verticalScrollBar" beside the panel or below it.
    public UIScrollBar verticalScrollBar
    {
        get
        {
            if (mVertical == null)
            {
                Transform scope = transform.parent != null ? transform.parent : transform;
                foreach (UIScrollBar sb in scope.GetComponentsInChildren<UIScrollBar>(true))
                    if (sb.name == "verticalScrollBar") { verticalScrollBar = sb; break; }
            }
            return mVertical;
        }
        set
        {
            if (mVertical != null) mVertical.onChange -= OnScrollBar;
            mVertical = value;
            if (mVertical != null) mVertical.onChange += OnScrollBar;
        }
    }

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // The content's bounds in the panel's local space.
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public void RecalculateBounds() { mCalculatedBounds = false; }

    public void Press(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        mCalculatedBounds = false;
        if (pressed) DisableSpring();
        else if (onDragFinished != null) onDragFinished();
    }

    // Follows the current touch's movement.
    public void Drag()
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        UICamera.MouseOrTouch touch = UICamera.currentTouch;
        touch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
        Vector3 offset = ScreenToParentDelta(touch.pos - touch.delta, touch.pos);
        MoveRelative(Vector3.Scale(offset, scale));
    }

    // A wheel turn moves the content along its axes at once.
    public void Scroll(float delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f) return;
        DisableSpring();
        MoveRelative(scale * (-delta * scrollWheelFactor * 100f));
    }

    // Moves the content; the clip range moves back so the clipped area stays put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            p.clipRange = cr;
        }
    }

    public void ResetPosition()
    {
        mCalculatedBounds = false;
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y);
    }

    // Puts the content at (x, y) of its scrollable range: (0, 0) top-left, (1, 1) bottom-right.
    public void SetDragAmount(float x, float y)
    {
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        UIPanel p = panel;
        Vector4 cr = p != null ? p.clipRange : Vector4.zero;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
        float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
        Vector3 pos = transform.localPosition;
        if (scale.x != 0f) pos.x += cr.x - ox;
        if (scale.y != 0f) pos.y += cr.y - oy;
        transform.localPosition = pos;
        cr.x = ox;
        cr.y = oy;
        if (p != null) p.clipRange = cr;
    }

    void OnScrollBar(UIScrollBar sb)
    {
        if (sb == mVertical) SetDragAmount(0f, sb.scrollValue);
    }

    void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    // A screen movement, in the local units of the panel's parent: screen pixels times the root's
    // pixel size adjustment are the UI root's units, as NGUI's UI camera shows them.
    Vector3 ScreenToParentDelta(Vector2 from, Vector2 to)
    {
        Vector3 d = (Vector3)((to - from) * UIRoot.GetPixelSizeAdjustment(gameObject));
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        Transform parent = transform.parent;
        if (root == null || parent == null) return d;
        Transform rt = root.transform;
        return parent.InverseTransformPoint(rt.TransformPoint(d)) - parent.InverseTransformPoint(rt.TransformPoint(Vector3.zero));
    }
}

// Forwards the touches on a panel's item to the panel, so dragging an item scrolls the list.
public class UIDragPanelContents : MonoBehaviour
{
    UIDraggablePanel mPanel;

    // The panel set by the game, or else the nearest one above.
    public UIDraggablePanel draggablePanel
    {
        get { if (mPanel == null) mPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject); return mPanel; }
        set { mPanel = value; }
    }

    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Drag();
    }

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null) draggablePanel.Scroll(delta);
    }
}

// Springs the panel so that the child of this object nearest the panel's centre is centred, when
// enabled and after each drag.
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    [NonSerialized] public SpringPanel.OnFinished onFinished;

    [NonSerialized] UIDraggablePanel mDrag;
    [NonSerialized] GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable() { Recenter(); }

    void OnDragFinished() { if (enabled) Recenter(); }

    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work");
                enabled = false;
                return;
            }
            mDrag.onDragFinished = OnDragFinished;
        }
        UIPanel panel = mDrag.panel;
        if (panel == null) return;

        // The panel's centre in world space.
        Vector4 clip = panel.clipRange;
        Transform dt = panel.transform;
        Vector3 center = dt.localPosition;
        center.x += clip.x;
        center.y += clip.y;
        if (dt.parent != null) center = dt.parent.TransformPoint(center);

        float min = float.MaxValue;
        Transform closest = null;
        foreach (Transform t in transform)
        {
            float sqrDist = (t.position - center).sqrMagnitude;
            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
            }
        }
        if (closest == null)
        {
            mCenteredObject = null;
            return;
        }
        mCenteredObject = closest.gameObject;
        Vector3 offset = dt.InverseTransformPoint(closest.position) - dt.InverseTransformPoint(center);
        if (mDrag.scale.x == 0f) offset.x = 0f;
        if (mDrag.scale.y == 0f) offset.y = 0f;
        if (mDrag.scale.z == 0f) offset.z = 0f;
        SpringPanel.Begin(mDrag.gameObject, dt.localPosition - offset, springStrength).onFinished = onFinished;
    }
}
