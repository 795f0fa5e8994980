/*
 * Event of type ValidEquipForHero carrying a button; an item with this trigger type always accepts
 * it.
 */
using UnityEngine;

namespace tutorial
{
    public class ValidEquipForHero : EventBase
    {
        public ValidEquipForHero(UIEventListener btn)
        {
            m_type = EventType.ValidEquipForHero;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
