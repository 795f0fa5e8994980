/*
 * Event of type HeroSkillActive carrying a button; an item with this trigger type always accepts
 * it.
 */
using UnityEngine;

namespace tutorial
{
    public class HeroSkillActive : EventBase
    {
        public HeroSkillActive(UIEventListener btn)
        {
            m_type = EventType.HeroSkillActive;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }

    }
}
