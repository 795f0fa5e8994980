/*
 * Action sent when a dialogue sequence runs out; IsValid always accepts it.
 */
using UnityEngine;

namespace tutorial
{
    public class ActionEndStory : ActionBase
    {
        public ActionEndStory()
        {
            m_type = ActionType.EndStory;
        }

        public override bool IsValid(Item item)
        {
            return true;
        }
    }

}
