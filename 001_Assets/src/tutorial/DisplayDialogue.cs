/*
 * Display that plays a dialogue group from DialogureGroupConfig. Init parses and checks the group
 * ID. Show starts the first line and pauses the battle and the state's time. DeInit hides the
 * dialogue and resumes both.
 */
using UnityEngine;

namespace tutorial
{
    public class DisplayDialogue : IDisplay
    {
        /// <summary>
        /// Stays -1 until Init parses a group ID. Show indexes the config with it, so Show must
        /// follow an Init that returned true.
        /// </summary>
        int m_dialogueGroupID = -1;
        public DisplayDialogue()
        {
        }

        public void DeInit()
        {
            if (Singleton<TutorialManager>.Get().TutorialFrame != null)
            {
                Singleton<TutorialManager>.Get().TutorialFrame.HideDialogue();
            }

            if (BattleApp.aBattle != null)
            {
                BattleApp.aBattle.Resume();
            }

            BattleState bState = App.State.ActivedState as BattleState;
            if (bState != null)
            {
                bState.PauseTime = false;
            }
        }

        /// <summary>
        /// displayPara[0] must be an integer string naming an existing group. A missing element or
        /// bad number is caught, logged and yields false, and then Item.CreateDisplay returns null
        /// instead of this display.
        /// </summary>
        public bool Init(TutorialItemConfig conf, EventBase e)
        {
            try
            {
                m_dialogueGroupID = int.Parse(conf.displayPara[0]);
                if (DialogureGroupConfig.dic.ContainsKey(m_dialogueGroupID) == false)
                {
                    Logger.LogError("Invalid m_dialogueGroupID:" + m_dialogueGroupID);
                }

                return DialogureGroupConfig.dic.ContainsKey(m_dialogueGroupID);
            }
            catch (System.Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }

        void ShowDialogue(DialogureGroupConfig dgConf, int index)
        {
            if (index >= dgConf.dialogues.Length)
            {
                Singleton<TutorialManager>.Get().SendAction(new ActionEndStory());
                return;
            }

            Singleton<TutorialManager>.Get().TutorialFrame.ShowDialogue(dgConf.dialogues[index], () =>
            {
                ShowDialogue(dgConf, index + 1);
            });
        }

        public void Show()
        {
            DialogureGroupConfig dgConf = DialogureGroupConfig.dic[m_dialogueGroupID];
            ShowDialogue(dgConf, 0);

            if (BattleApp.aBattle != null)
            {
                BattleApp.aBattle.Pause();
            }

            BattleState bState = App.State.ActivedState as BattleState;
            if (bState != null)
            {
                bState.PauseTime = true;
            }
        }
    }
}
