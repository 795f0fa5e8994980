/*
 * Forwards press, drag and scroll events from this widget to up to three UIDraggablePanels.
 * slowPanel leads, and draggablePanel1 and draggablePanel2 follow it. Awake turns a serialized
 * panel reference into slowPanel, adding a UIDraggablePanel if none exists. Start falls back to
 * one found in the parents. During a drag the followers move only when slowPanel's position
 * changed since the last drag event.
 */
using UnityEngine;

public class MulitDragContents : MonoBehaviour
{
    public UIDraggablePanel slowPanel;
    public UIDraggablePanel draggablePanel1;
    public UIDraggablePanel draggablePanel2;
    Vector3 mLastFramePos;

    [HideInInspector]
    [SerializeField]
    UIPanel panel;

    void Awake ()
    {
        // The hidden panel field is read once here and then cleared, so it is never read again.
        if (panel != null)
        {
            if (slowPanel == null)
            {
                slowPanel = panel.GetComponent<UIDraggablePanel>();

                if (slowPanel == null)
                {

                    slowPanel = panel.gameObject.AddComponent<UIDraggablePanel>();
                }
            }
            panel = null;
        }
    }

    void Start ()
    {
        if (slowPanel == null)
            slowPanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

        // slowPanel must be set or found in a parent by this point, because its position is read
        // at once.
        mLastFramePos = slowPanel.transform.position;
    }

    void OnPress (bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && slowPanel != null)
        {
            if (slowPanel != null)
                slowPanel.Press(pressed);
            if (draggablePanel1 != null)
                draggablePanel1.Press(pressed);
            if (draggablePanel2 != null)
                draggablePanel2.Press(pressed);
        }
    }

    void OnDrag (Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            if (slowPanel != null)
                slowPanel.Drag();

            // If slowPanel did not move on this drag, the two followers are not dragged.
            if (mLastFramePos == slowPanel.transform.position)
                return;

            mLastFramePos = slowPanel.transform.position;

            if (draggablePanel1 != null)
                draggablePanel1.Drag();
            if (draggablePanel2 != null)
                draggablePanel2.Drag();
        }
    }

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && slowPanel != null)
        {
            if (slowPanel != null)
                slowPanel.Scroll(delta);

            if (draggablePanel1 != null)
                draggablePanel1.Scroll(delta);
            if (draggablePanel2 != null)
                draggablePanel2.Scroll(delta);
        }
    }
}
