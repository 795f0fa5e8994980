/*
 * Event of type EquipCanEnhance carrying a button; an item with this trigger type always accepts
 * it.
 */
using UnityEngine;

namespace tutorial
{
    public class EquipCanEnhance : EventBase 
    {
        public EquipCanEnhance(UIEventListener btn)
        {
            m_type = EventType.EquipCanEnhance;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
