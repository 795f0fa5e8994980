/*
 * Event sent after an item completes, carrying that item's ID. It matches only an item whose
 * preTutorialItemID equals that ID, which chains items one after another.
 */
using UnityEngine;

namespace tutorial
{
    public class EventPreviousTutorialFinish : EventBase
    {
        int m_preItemID = -1;
        public EventPreviousTutorialFinish(int preItemID)
        {
            m_type = EventType.PrevioutTutorialFinish;
            m_preItemID = preItemID;
        }

        public override bool IsValid(Item item)
        {
            return item.Conf.preTutorialItemID == m_preItemID;
        }
    }
}
