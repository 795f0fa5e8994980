/*
 * Event of type HeroCanStarUP carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class HeroCanStarUP : EventBase
    {
        public HeroCanStarUP(UIEventListener btn)
        {
            m_type = EventType.HeroCanStarUP;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
