/*
 * Event sent when a battle starts; any item whose trigger type is BattleStart accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class BattleStart : EventBase
    {
        public BattleStart()
        {
            m_type = EventType.BattleStart;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }

    }
}
