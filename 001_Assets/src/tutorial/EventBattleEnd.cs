/*
 * Event sent when a battle ends; any item whose trigger type is BattleEnd accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class BattleEnd : EventBase
    {
        public BattleEnd()
        {
            m_type = EventType.BattleEnd;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }
}
