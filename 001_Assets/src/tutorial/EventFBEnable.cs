/*
 * Event of type FBEnable carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class FBEnable : EventBase
    {
        public FBEnable(UIEventListener btn)
        {
            m_type = EventType.FBEnable;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
