/*
 * Event of type HeroCanGradeUP carrying a button; an item with this trigger type always accepts
 * it.
 */
using UnityEngine;

namespace tutorial
{
    public class HeroCanGradeUP : EventBase 
    {
        public HeroCanGradeUP(UIEventListener btn)
        {
            m_type = EventType.HeroCanGradeUP;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
