/*
 * Runtime state of one tutorial item: its config, its owning tutorial ID, the event that triggered
 * it, and when its display was created.
 */
using UnityEngine;
using System;

namespace tutorial
{
    public class Item
    {
        TutorialItemConfig m_conf;
        int m_tutorialID;
        /// <summary>
        /// Set by the manager once a display is built. It lets a Default event trigger an item with
        /// a frameID again.
        /// </summary>
        public bool HasTriggered = false;
        float m_createTick;
        public Item(TutorialItemConfig conf, int tutorialID)
        {
            m_conf = conf;
            m_tutorialID = tutorialID;
        }

        public int TutorialID
        {
            get { return m_tutorialID; }
        }
        
        public TutorialItemConfig Conf
        {
            get { return m_conf; }
        }

        public EventBase Event { get; set; }
        public EventType TriggerType
        {
            get { return (EventType)m_conf.triggerType; }
        }

        public ActionType ActionType
        {
            get { return (ActionType)m_conf.actionType; }
        }

        public float CreateTick
        {
            get { return m_createTick; }
        }

        /// <summary>
        /// Builds the display named by displayClass in the tutorial namespace, falling back to
        /// DisplayDefault when no such type exists, and initializes it with the triggering event,
        /// so Event must be set first. Returns null if Init fails. CreateTick is stamped only on
        /// success, and the 0.5 s click checks measure from it.
        /// </summary>
        public IDisplay CreateDisplay()
        {
            Type t = Type.GetType("tutorial." + m_conf.displayClass);
            if (t == null)
            {
                t = typeof(DisplayDefault);
            }

            IDisplay ret = t.Assembly.CreateInstance(t.ToString()) as IDisplay;

            if (ret.Init(m_conf, Event) == false)
            {
                Logger.LogError("Cant not init the tutorial item,  TutorialItemID:" + m_conf.id);
                return null;
            }

            m_createTick = Time.time;

            return ret;
        }
    }
}
