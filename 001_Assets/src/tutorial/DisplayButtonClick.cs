/*
 * Display that points the player at one button. Init resolves the button. Show pauses any running
 * battle, shows a hint on the button and shows the tip. DeInit resumes the battle.
 */
using UnityEngine;

namespace tutorial
{
    public class DisplayButtonClick : IDisplay
    {
        UIEventListener m_btn;
        TutorialItemConfig m_conf;
        
        public DisplayButtonClick()
        {
        }

        public void DeInit()
        {
            BattleState bState = App.State.ActivedState as BattleState;
            if (bState != null)
            {
                if (BattleApp.aBattle != null)
                {
                    BattleApp.aBattle.Resume();
                }

                bState.PauseTime = false;
            }
        }

        /// <summary>
        /// Resolution order: first the event's own button. If there is none, use the button
        /// inherited from the previous item when actionPara is empty, otherwise the button
        /// registered under actionPara[0]. The result is written back to the event, so
        /// ActionClickButton and the input filter compare against the same button. Returns false
        /// when no button is found, so the item is not shown.
        /// </summary>
        public bool  Init(TutorialItemConfig conf, EventBase e)
        {
            m_conf = conf;
            UIEventListener btn = e.ShouldClickButton;

            if (btn == null)
            {
                if (conf.actionPara.Length == 0)
                {
                    btn = e.InheritButton;
                }
                else
                {
                    btn = Singleton<TutorialManager>.Get().GetButton(conf.actionPara[0]);
                }
            }

            e.ShouldClickButton = btn;
            m_btn = btn;

            return btn != null;
        }

        /// <summary>
        /// Pausing both the battle and the state's time keeps the game still while the hint is up;
        /// DeInit undoes both.
        /// </summary>
        public void Show()
        {
            BattleState bState = App.State.ActivedState as BattleState;
            if (bState != null)
            {
                if (BattleApp.aBattle != null)
                {
                    BattleApp.aBattle.Pause();
                }

                bState.PauseTime = true;
            }

            if (m_btn)
            {
                App.UI.ShowHint(m_btn.gameObject, Vector3.zero, true);
            }

            Singleton<TutorialManager>.Get().ShowTip(m_conf);
        }
    }
}
