// Stand-in for NGUI 2.x's NGUITools, NGUIMath and NGUIDebug: activation, layers, destruction, widget
// colliders and widget bounds. Written for this project from the game's calls; not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // NGUI 2.x: activates the object; when none of its children is active (an old Unity 3.5 style
    // hierarchy), activates the children too, the same way down. Deactivation is the object alone.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // Detached from its parent first, so that grids and tables no longer count it.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // A trigger box around the object's widgets.
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        Collider col = go.GetComponent<Collider>();
        BoxCollider box = col as BoxCollider;
        if (box == null)
        {
            if (col != null) Object.DestroyImmediate(col);
            box = go.AddComponent<BoxCollider>();
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
        box.isTrigger = true;
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }
}

public static class NGUIMath
{
    // The bounds of the active widgets under 'content', in the local space of 'relativeTo'.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
        foreach (UIWidget w in widgets)
        {
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            Transform wt = w.transform;
            float x0 = offset.x * size.x, x1 = (offset.x + 1f) * size.x;
            float y0 = (offset.y - 1f) * size.y, y1 = offset.y * size.y;
            foreach (Vector3 corner in new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y0), new Vector3(x1, y1) })
            {
                Vector3 v = toLocal.MultiplyPoint(wt.TransformPoint(corner));
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
        }
        var b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }

    // Moves 'from' towards 'to' as NGUI's spring does: a 'strength' thousandth of the way each millisecond.
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float keep = Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        return to + (from - to) * keep;
    }

    internal static int CompareByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
}

// NGUI draws its debug lines on screen; nothing is drawn here, so they go to the log.
public class NGUIDebug : MonoBehaviour
{
    public static void Log(string text) { Debug.Log(text); }
}
