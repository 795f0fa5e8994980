/*
 * Event of type HeroCanCall carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class HeroCanCall : EventBase
    {
        public HeroCanCall(UIEventListener btn)
        {
            m_type = EventType.HeroCanCall;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }

    }
}
