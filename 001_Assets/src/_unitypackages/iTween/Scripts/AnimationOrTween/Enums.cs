using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// What to do when the tween reaches its destination.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// The values mirror Direction: -1 for reverse, 1 for forward, 0 for neither.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// What to do when the tween is at the start of the sequence and is asked to play in reverse.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
    }

    /// <summary>
    /// What action to perform when trigger event is received.
    /// </summary>

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }

    /// <summary>
    /// Play direction.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// Reverse and Forward are -1 and 1, so negating one gives the other.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
