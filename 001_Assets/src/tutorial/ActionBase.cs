/*
 * Base for tutorial player actions: each subclass sets m_type, and IsValid decides whether the
 * action completes an item.
 */
using UnityEngine;

namespace tutorial
{
    public abstract class ActionBase
    {
        protected ActionType m_type;

        public abstract bool IsValid(Item item);
        public ActionType GetType()
        {
            return m_type;
        }
    }
}
