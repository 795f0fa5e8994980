/*
 * Forwards NGUI's OnTooltip and OnPress messages to one delegate. A press shows the tip, its
 * release hides it, and nothing happens while no delegate is set.
 */
using UnityEngine;

public class ToolTipEvent : MonoBehaviour
{
    public ToolTipDelegate onToolTip;

    private void OnTooltip(bool show)
    {
        if (this.onToolTip != null)
        {
            this.onToolTip(show);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (this.onToolTip != null)
        {
            this.onToolTip(isPressed);
        }
    }

    public delegate void ToolTipDelegate(bool show);
}
