/*
 * Event of type NextWave carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class NextWave : EventBase
    {
        public NextWave(UIEventListener btn)
        {
            m_type = EventType.NextWave;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
