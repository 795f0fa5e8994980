/*
 * Event of type HeroCanEquip carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class HeroCanEquip : EventBase
    {
        public HeroCanEquip(UIEventListener btn)
        {
            m_type = EventType.HeroCanEquip;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
