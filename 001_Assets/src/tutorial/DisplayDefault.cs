/*
 * Fallback display used when the configured display class does not exist. Init only shows the tip;
 * Show and DeInit do nothing.
 */
using UnityEngine;

namespace tutorial
{
    public class DisplayDefault : IDisplay
    {
        public DisplayDefault()
        {
        }

        public void DeInit()
        {
        }

        public bool Init(TutorialItemConfig conf, EventBase e)
        {
            Singleton<TutorialManager>.Get().ShowTip(conf);

            return true;
        }

        public void Show()
        {
        }
    }
}
