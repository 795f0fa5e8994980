/*
 * Action for a click anywhere, stamped with the time the click happened.
 */
using UnityEngine;

namespace tutorial
{
    public class ActionClickAnyPlace : ActionBase
    {
        private float m_clickTick;
        public ActionClickAnyPlace(float tick)
        {
            m_clickTick = tick;
            m_type = ActionType.ClickAnyPlace;
        }

        /// <summary>
        /// Counts only if the click came more than 0.5 s after the item's display was created.
        /// Example: for an item created at 10.0, a click at 10.3 is ignored and a click at 10.6 is
        /// accepted.
        /// </summary>
        public override bool IsValid(Item item)
        {
            if ((m_clickTick - item.CreateTick) > 0.5f)
                return true;
            return false;
        }
    }
}
