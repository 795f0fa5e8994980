/*
 * Base for tutorial trigger events. It holds the type used to match items, the button an item
 * should make the player click, and a button carried over from the previous item.
 */
using UnityEngine;

namespace tutorial
{
    public abstract class EventBase
    {
        protected EventType m_type;
        protected UIEventListener m_btn;
        protected UIEventListener m_inheritBtn;
        public abstract bool IsValid(Item item);

        public EventType GetType()
        {
            return m_type;
        }

        /// <summary>
        /// Set by the constructors of button events, then overwritten by DisplayButtonClick.Init
        /// with the resolved button.
        /// </summary>
        public UIEventListener ShouldClickButton
        {
            get { return m_btn; }
            set { m_btn = value; }
        }

        public UIEventListener InheritButton
        {
            get { return m_inheritBtn; }
            set { m_inheritBtn = value; }
        }
    }

}
