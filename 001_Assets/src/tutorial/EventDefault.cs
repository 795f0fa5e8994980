/*
 * Event carrying a UI frame ID. It matches items whose config frameID equals that ID, and the
 * manager also lets it match items that have already triggered or use TriggerOnce.
 */
using UnityEngine;

namespace tutorial
{
    public class EventDefault : EventBase
    {
        int m_frameID = -1;

        public EventDefault(int frameID)
        {
            m_type = EventType.Default;
            m_frameID = frameID;
        }

        public override bool IsValid(Item item)
        {
            return item.Conf.frameID == m_frameID;
        }

        public override string ToString()
        {
            return base.ToString() + " frameID:" + m_frameID;
        }
    }
}
