/*
 * Event of type MissionFinish carrying a button; an item with this trigger type always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class MissionFinish : EventBase 
    {
        public MissionFinish(UIEventListener btn)
        {
            m_type = EventType.MissionFinish;
            m_btn = btn;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
