// Stand-in for NGUI 2.x's UICamera: the event camera. No screen is read; the player program touches
// objects through the static Press / Click / Drag calls below, which deliver OnPress, OnDrag, OnClick
// and OnDrop with SendMessage the way NGUI's UICamera does for a mouse, and keep Input's mouse in step.
// Written for this project from the game's calls; not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool dragStarted;
    }

    static readonly List<UICamera> s_List = new List<UICamera>();

    // Mouse thresholds, in pixels: a drag starts after 4, a click is cancelled after 10 (BasedOnDelta).
    public static float mouseDragThreshold = 4f;
    public static float mouseClickThreshold = 10f;

    // The touch being processed (the mouse, id -1); kept after the event so that late readers find it.
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static Vector3 lastTouchPosition;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void OnEnable() { if (!s_List.Contains(this)) s_List.Add(this); }
    void OnDisable() { s_List.Remove(this); }

    // The camera of an enabled event camera that draws this layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera uc in s_List)
        {
            Camera cam = uc.cachedCamera;
            if (cam != null && uc.isActiveAndEnabled && (cam.cullingMask & mask) != 0) return cam;
        }
        return null;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // --- the player's touch ---------------------------------------------------------------------

    // A click: press and release on the object without moving.
    public static void Click(GameObject go)
    {
        if (!Press(go, true)) return;
        Press(go, false);
    }

    // Press (true) or release (false) the mouse over the object. A press is refused (false) when the
    // object is inactive or its collider is disabled, as NGUI's raycast would miss it. A release
    // over the pressed object sends OnClick unless the touch moved too far; over another, OnDrop.
    public static bool Press(GameObject go, bool pressed)
    {
        MouseOrTouch touch = currentTouch;
        currentTouchID = -1;
        if (pressed)
        {
            if (!CanTouch(go)) return false;
            currentCamera = FindCameraForLayer(go.layer);
            touch.pos = ScreenPosition(go, currentCamera);
            touch.delta = Vector2.zero;
            touch.current = go;
            Notify(touch.pressed, "OnPress", false);
            touch.pressed = go;
            touch.dragged = go;
            touch.pressedCam = currentCamera;
            touch.clickNotification = ClickNotification.BasedOnDelta;
            touch.totalDelta = Vector2.zero;
            touch.dragStarted = false;
            lastTouchPosition = touch.pos;
            Input.SetMouseButton(0, true, touch.pos);
            Notify(go, "OnPress", true);
            return true;
        }

        if (go != null) touch.current = go;
        touch.delta = Vector2.zero;
        Input.SetMouseButton(0, false, touch.pos);
        if (touch.pressed != null)
        {
            Notify(touch.pressed, "OnPress", false);
            if (touch.dragged == touch.current ||
                (touch.clickNotification != ClickNotification.None && touch.totalDelta.magnitude < mouseDragThreshold))
            {
                if (touch.clickNotification != ClickNotification.None) Notify(touch.pressed, "OnClick", null);
            }
            else Notify(touch.current, "OnDrop", touch.dragged);
        }
        touch.dragStarted = false;
        touch.pressed = null;
        touch.dragged = null;
        return true;
    }

    // Moves the pressed touch by 'delta' screen pixels: OnDrag to the dragged object once the touch has
    // moved past the drag threshold.
    public static void MoveTouch(Vector2 delta)
    {
        MouseOrTouch touch = currentTouch;
        currentTouchID = -1;
        touch.delta = delta;
        touch.pos += delta;
        lastTouchPosition = touch.pos;
        Input.mousePosition = touch.pos;
        if (touch.pressed == null || delta.magnitude == 0f) return;
        touch.totalDelta += delta;
        float mag = touch.totalDelta.magnitude;
        if (!touch.dragStarted && mouseDragThreshold < mag)
        {
            touch.dragStarted = true;
            touch.delta = touch.totalDelta;
        }
        if (touch.dragStarted)
        {
            bool wasDisabled = touch.clickNotification == ClickNotification.None;
            Notify(touch.dragged, "OnDrag", touch.delta);
            if (wasDisabled) touch.clickNotification = ClickNotification.None;
            else if (touch.clickNotification == ClickNotification.BasedOnDelta && mouseClickThreshold < mag)
                touch.clickNotification = ClickNotification.None;
        }
    }

    // A whole drag on the object: press, move by 'delta' in steps of at most 'step' pixels, release.
    public static void Drag(GameObject go, Vector2 delta, float step = 20f)
    {
        if (!Press(go, true)) return;
        int steps = Mathf.Max(1, Mathf.CeilToInt(delta.magnitude / Mathf.Max(step, 1f)));
        for (int i = 0; i < steps; i++) MoveTouch(delta / steps);
        Press(go, false);
    }

    static bool CanTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    // Where the object is on screen through its camera; the screen's centre when no camera shows it.
    static Vector2 ScreenPosition(GameObject go, Camera cam)
    {
        if (cam != null) return cam.WorldToScreenPoint(go.transform.position);
        return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }
}
