// Stand-ins for NGUI 2.x's UIPanel, UIDrawCall, UIRoot, UIAnchor and UIViewport. Nothing is drawn:
// panels keep their alpha and clip range and list one draw call per widget material; the root scales
// itself to the screen height as NGUI's does. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [NonSerialized] readonly Dictionary<Material, UIDrawCall> mDrawCalls = new Dictionary<Material, UIDrawCall>();

    public float alpha { get; set; } = 1f;

    // Centre (x, y) and size (z, w) of the clipped area, in the panel's local space.
    public Vector4 clipRange { get; set; }

    // This game's own additions to its NGUI copy: batching of widget changes and one-shot widget
    // updates. Nothing is drawn here, so there is nothing to batch.
    public bool UpdateWidgetOnce { get; set; }
    public void BeginModify() { }
    public void EndModify() { }

    // Forget the dragged content's bounds so that they are measured again.
    public void ReCalcBound()
    {
        UIDraggablePanel drag = GetComponent<UIDraggablePanel>();
        if (drag != null) drag.RecalculateBounds();
    }

    // One draw call for each material used by the active widgets of this panel.
    public List<UIDrawCall> drawCalls
    {
        get
        {
            var list = new List<UIDrawCall>();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                Material m = w.material;
                if (m == null || w.panel != this) continue;
                UIDrawCall dc;
                if (!mDrawCalls.TryGetValue(m, out dc)) mDrawCalls[m] = dc = new UIDrawCall(m);
                if (!list.Contains(dc)) list.Add(dc);
            }
            return list;
        }
    }
}

public class UIDrawCall
{
    Material mClipped;

    internal UIDrawCall(Material material) { this.material = material; }

    public Material material { get; private set; }

    // The copy of the material that draws the widgets inside the panel's clip range.
    public Material clipedMaterial
    {
        get { return mClipped ?? (mClipped = new Material(material)); }
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    // The UI height in pixels that the screen shows.
    public int activeHeight
    {
        get
        {
            int height = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            if (height < minimumHeight) return minimumHeight;
            if (height > maximumHeight) return maximumHeight;
            return height;
        }
    }

    // UI pixels per screen pixel.
    public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

    public float GetPixelSizeAdjustment(int height)
    {
        height = Mathf.Max(2, height);
        if (scalingStyle == Scaling.FixedSize) return (float)manualHeight / height;
        if (height < minimumHeight) return (float)minimumHeight / height;
        if (height > maximumHeight) return (float)maximumHeight / height;
        return 1f;
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    void Start() { Update(); }

    // The root's scale makes one UI unit one pixel for an orthographic camera of size 1.
    void Update()
    {
        float size = 2f / activeHeight;
        if (transform.localScale != new Vector3(size, size, size)) transform.localScale = new Vector3(size, size, size);
    }
}

// Keeps the camera it anchors to; the object is not moved (nothing is drawn).
public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

// A camera showing the area between two corners; BaseFrame computes the camera's rect itself.
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
}
