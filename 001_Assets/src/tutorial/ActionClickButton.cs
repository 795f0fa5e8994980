/*
 * Action for a click on one specific UI button.
 */
using UnityEngine;

namespace tutorial
{
    public class ActionClickButton : ActionBase
    {
        UIEventListener m_btn;
        public ActionClickButton(UIEventListener btn)
        {
            m_type = ActionType.ClickButton;
            m_btn = btn;
        }

        /// <summary>
        /// If the event names no button and the item config gives no actionPara, any button click
        /// completes the item. Otherwise the clicked button must be the event's required button.
        /// </summary>
        public override bool IsValid(Item item)
        {
            if (item.Event != null && item.Event.ShouldClickButton == null)
            {
                if (item.Conf.actionPara.Length == 0)
                    return true;
            }

            return m_btn == item.Event.ShouldClickButton;
        }
    }
}
