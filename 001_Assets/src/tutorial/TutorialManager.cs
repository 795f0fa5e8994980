/*
 * Runs tutorials as queues of items keyed by tutorial ID. Refresh or Init fills a queue from
 * TutorialConfig. SendEvent takes the head item of the first queue the event matches, builds its
 * display and opens the tutorial frame. SendAction checks a player action against the current
 * item; on success it tears the display down and sends an EventPreviousTutorialFinish so the next
 * item can chain. m_display and m_curItem are set and cleared together. Finished tutorials are
 * kept in m_finishTutorialDic and in PlayerPrefs per account, and finishing one calls Refresh to
 * queue tutorials that depend on it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tutorial
{
    public class TutorialManager : Singleton<TutorialManager>
    {
        public TutorialManager()
        {
            // Input filter that InputManager consults for UI clicks; returning false blocks the
            // click. Clicks pass freely unless the current item waits for a button click with a
            // known button.
            InputManager.validateOP = (UIEventListener listener)=>
                {

                    if (m_curItem == null)
                    {
                        return true;
                    }

                    if (m_curItem.ActionType != ActionType.ClickButton)
                    {
                        return true;
                    }

                    if (m_curItem.Event != null && m_curItem.Event.ShouldClickButton == null)
                    {
                        return true;
                    }
                    
                    
                    // Without screen lock, every click passes. A click on a different button more
                    // than 0.5 s after the item appeared also hides the item and puts it back at
                    // the head of its queue.
                    if (m_curItem.Conf.bLockScreen == false)
                    {
                        if (m_curItem.Event.ShouldClickButton != listener &&
                            (Time.time - m_curItem.CreateTick) > 0.5f)
                        {
                            if(IsDebug)
                            {
                                Debug.LogError("Hide tutorial when click " + listener.gameObject);
                            }


                            int itemId = m_curItem.TutorialID; 
                            HideTutorialItem(m_curItem);
                        }

                        return true;
                    }
                    
                    
                    // With the screen locked, only the required button gets through.
                    return m_curItem.Event.ShouldClickButton == listener;
                };
        }
        static bool IsDebug = false;
        /// <summary>
        /// Pending items per tutorial ID; index 0 is the next item that can trigger.
        /// </summary>
        Dictionary<int, List<Item>> m_itemDicList = new Dictionary<int, List<Item>>();
        Dictionary<string, UIEventListener> m_buttonDic = new Dictionary<string, UIEventListener>();
        /// <summary>
        /// Used as a set of finished tutorial IDs; every value stored is 1.
        /// </summary>
        Dictionary<int, int> m_finishTutorialDic = new Dictionary<int, int>();
        IDisplay m_display;
        Item m_curItem;
        TutorialFrame m_tutorialFrame;

        internal TutorialFrame TutorialFrame
        {
            get { return m_tutorialFrame; }
        }

        /// <summary>
        /// With closeAnyClick, a click anywhere completes any item whose display is not
        /// DisplayDialogue, whatever its action type. Otherwise the action's type must equal the
        /// item's.
        /// </summary>
        bool CheckAction(ActionBase action, Item item)
        {
            if (item.Conf.closeAnyClick && action is ActionClickAnyPlace && item.Conf.displayClass != "DisplayDialogue")
            {
                return action.IsValid(item);
            }

            if (action.GetType() != item.ActionType)
                return false;

            return action.IsValid(item);
        }

        /// <summary>
        /// A Default event also matches a head item that has a frameID and has either triggered
        /// before or uses TriggerOnce, whatever its trigger type. Otherwise the event type must
        /// equal the item's trigger type. In both cases the event's own IsValid decides.
        /// </summary>
        bool CheckTriggerTutorial(EventBase e, Item item)
        {
            if (e.GetType() == EventType.Default && item.HasTriggered && item.Conf.frameID > 0)
            {
                return e.IsValid(item);
            }

            if (e.GetType() == EventType.Default && item.Conf.triggerType == (int)EventType.TriggerOnce &&
                item.Conf.frameID > 0)
            {
                return e.IsValid(item);
            }
            
            if (e.GetType() != item.TriggerType)
                return false;

            return e.IsValid(item);
        }

        IDisplay Display(Item item)
        {
            return item.CreateDisplay();
        }

        /// <summary>
        /// Empties the queue but keeps its key. As a result, Refresh still skips the tutorial, and
        /// IsTutorialFinishOp reports it done unless one of its items is current.
        /// </summary>
        public void ClearTutorialData(int tutorialID)
        {
            if (m_itemDicList.ContainsKey(tutorialID))
            {
                if(IsDebug)
                {
                    Debug.LogError("ClearTutorialData : " + tutorialID);
                }
                m_itemDicList[tutorialID].Clear();
            }
        }

        public int GetTutorialCount()
        {
            return m_finishTutorialDic.Count;
        }

        /// <summary>
        /// Queues every non-battle tutorial that is not finished and not already queued, whose
        /// level range contains the player's level, and whose preTutorialID is 0 or less or already
        /// finished. Example: with triggerLvMin 3 and triggerLvMax 10, a player at level 5 gets the
        /// tutorial queued once its prerequisite is done.
        /// </summary>
        public void Refresh()
        {
            int level = App.Prop.Player.Level;
            foreach (var conf in TutorialConfig.dic.Values)
            {
                if (conf.bBattle)
                    continue;

                if (m_finishTutorialDic.ContainsKey(conf.id))
                {
                    continue;
                }

                if (m_itemDicList.ContainsKey(conf.id))
                {
                    continue;
                }

                if (conf.triggerLvMin > level || conf.triggerLvMax < level)
                {
                    continue;
                }

                bool bValid = false;
                if (conf.preTutorialID > 0)
                {
                    if (m_finishTutorialDic.ContainsKey(conf.preTutorialID))
                    {
                        bValid = true;
                    }
                }
                else
                {
                    bValid = true;
                }


                if (bValid)
                {
                    Init(conf.id);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tutorial's queue from its item IDs in config order, dropping any items left
        /// over. Unknown tutorial IDs are ignored, but each item ID must exist in
        /// TutorialItemConfig.
        /// </summary>
        public void Init(int tutorialId)
        {
            if(IsDebug)
            {
                Logger.LogError("Init tutorial, id:" + tutorialId);
            }
            if (TutorialConfig.dic.ContainsKey(tutorialId) == false)
            {
                return;
            }

            if (m_itemDicList.ContainsKey(tutorialId) == false)
            {
                m_itemDicList.Add(tutorialId, new List<Item>());
            }

            List<Item> itemList = m_itemDicList[tutorialId];
            itemList.Clear();

            TutorialConfig conf = TutorialConfig.dic[tutorialId];
            for (int i = 0; i < conf.items.Length; i++)
            {
                Item titem = new Item(TutorialItemConfig.dic[conf.items[i]], conf.id);
                itemList.Add(titem);
            }
        }

        /// <summary>
        /// Registers a button under a key, replacing any earlier one; DisplayButtonClick looks
        /// buttons up by actionPara[0].
        /// </summary>
        public void RegistUIButton(UIEventListener listener, string key)
        {
            if (m_buttonDic.ContainsKey(key))
            {
                m_buttonDic[key] = listener;
            }
            else
            {
                m_buttonDic.Add(key, listener);
            }
        }

        public void UnRegistUIButton(string key)
        {
            if (m_buttonDic.ContainsKey(key))
            {
                m_buttonDic.Remove(key);
            }
        }

        public UIEventListener GetButton(string key)
        {
            if (m_buttonDic.ContainsKey(key))
            {
                return m_buttonDic[key];
            }

            return null;
        }

        /// <summary>
        /// True when the tutorial is unknown, never queued, or has an empty queue with none of its
        /// items on screen. False while items remain or one of them is displayed.
        /// </summary>
        public bool IsTutorialFinishOp(int tutorialId)
        {
            if (TutorialConfig.dic.ContainsKey(tutorialId) == false)
            {
                return true;
            }

            if (m_itemDicList.ContainsKey(tutorialId) == false)
            {
                return true;
            }


            List<Item> itemList = m_itemDicList[tutorialId];
            if (itemList.Count > 0)
            {
                return false;
            }

            if (m_curItem == null)
            {
                return true;
            }

            TutorialConfig conf = TutorialConfig.dic[tutorialId];
            if (OtherUtil.CheckCollectionContain(conf.items, m_curItem.Conf.id) == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets a button callback run unless the current item waits for a click on a button under a
        /// different key. A click item without actionPara allows every key.
        /// </summary>
        public bool CanHandleButtonCallbakc(string key)
        {
            if (m_curItem == null)
            {
                return true;
            }

            if (m_curItem.ActionType != ActionType.ClickButton)
            {
                return true;
            }

            if (m_curItem.Conf.actionPara.Length == 0)
            {
                if(IsDebug)
                {
                    Logger.LogError("actionPara can not be null when ActionType.ClickButton, id"+ m_curItem.Conf.id);
                }
                
                return true;
            }

            return key == m_curItem.Conf.actionPara[0];
        }

        public bool IsInTutorial()
        {
            return m_display != null;
        }

        /// <summary>
        /// Only an item tied to a frame can be interrupted, and then by any frame except its own.
        /// Frames 51 and 60 never interrupt.
        /// </summary>
        public bool ShouldInterruptTutorial(int frameID)
        {
            // 巨龙入侵
            if (frameID == 51)
            {
                return false;
            }

            // boss 出场
            if (frameID == 60)
            {
                return false;
            }

            if (m_curItem != null && m_curItem.Conf.frameID > 0)
            {
                return m_curItem.Conf.frameID != frameID;
            }

            return false;
        }

        /// <summary>
        /// Deinitializes the display and puts the item back at the head of its queue, so the same
        /// item can trigger again. It then hides the tip, the hint and the frame, and clears the
        /// current item.
        /// </summary>
        void HideTutorialItem(Item item)
        {
            if (m_display != null)
            {
                m_display.DeInit();
            }

            if (m_itemDicList.ContainsKey(item.TutorialID))
            {
                // 更多时候是中断教程时需要Hide，暂时重新放回到第一个
                m_itemDicList[item.TutorialID].Insert(0, item);
            }

            item.Event = null;

            Singleton<TutorialManager>.Get().HideTip();
            App.UI.HideHint(true);
            m_display = null;
            m_curItem = null;
            if (TutorialFrame != null)
            {
                TutorialFrame.DeActive();
            }
        }

        public void HideCurTutorialItem()
        {
            if (m_curItem != null)
            {
                HideTutorialItem(m_curItem);
            }
        }

        public void OnAnyClick()
        {
            SendAction(new ActionClickAnyPlace(Time.time));
        }

        /// <summary>
        /// Ignored unless an item is on screen. For a matching action, an empty queue means this
        /// was the last item, so the tutorial is finished first. Then the display is torn down and
        /// an EventPreviousTutorialFinish carrying this item's ID and button is sent, which may
        /// show the next item at once.
        /// </summary>
        public void SendAction(ActionBase action)
        {
            if (m_display == null)
            {
                return;
            }

            if (CheckAction(action, m_curItem))
            {
                // The ID, the tutorial ID and, below, the button are read before m_curItem is
                // cleared.
                int id = m_curItem.Conf.id;
                int tutorialId = m_curItem.TutorialID;

                if (m_itemDicList[tutorialId].Count == 0)
                {
                    FinishTutorial(tutorialId);
                }

                EventBase et = new EventPreviousTutorialFinish(id);
                et.InheritButton = m_curItem.Event.ShouldClickButton;

                if (m_display != null)
                {
                    m_display.DeInit();
                }

                Singleton<TutorialManager>.Get().HideTip();
                App.UI.HideHint(true);

                // Clearing m_display is required, because SendEvent returns early while a display
                // exists.
                m_display = null;
                m_curItem = null;

                // The frame is closed here; SendEvent opens it again if the next item triggers.
                App.UI.DeActive(FrameID.TUTORIAL_FRAME);

                SendEvent(et);
            }
        }

        /// <summary>
        /// Marks tutorials finished from PlayerPrefs keys of the form tutorial_&lt;account
        /// UID&gt;_&lt;tutorial ID&gt;; for example, UID 7 and tutorial 3 read tutorial_7_3.
        /// Dictionary.Add throws on an ID already present, so run this on an empty finished set.
        /// </summary>
        public void LoadTutorialData()
        {
            foreach (var conf in TutorialConfig.dic.Values)
            {
                if (PlayerPrefs.GetInt("tutorial_" + App.Prop.Account.UID + "_" + conf.id, 0) > 0)
                {
                    m_finishTutorialDic.Add(conf.id, 1);
                }
            }
        }

        public bool IsTutorialFinished(int tutorialID)
        {
            return m_finishTutorialDic.ContainsKey(tutorialID);
        }

        /// <summary>
        /// Ignores repeats. Otherwise it records the ID, saves 1 under the same PlayerPrefs key,
        /// and calls Refresh so tutorials waiting on this one get queued.
        /// </summary>
        public void FinishTutorial(int tutorialID)
        {
            if (m_finishTutorialDic.ContainsKey(tutorialID))
            {
                return;
            }

            m_finishTutorialDic.Add(tutorialID, 1);
            PlayerPrefs.SetInt("tutorial_" + App.Prop.Account.UID + "_" + tutorialID, 1);
            Refresh();
        }

        /// <summary>
        /// Does nothing while an item is shown, so events arriving during a tutorial are dropped.
        /// Otherwise it takes the first matching head item. If that item's display fails to build,
        /// the item is hidden and put back at the head of its queue.
        /// </summary>
        public void SendEvent(EventBase e)
        {
            if (m_display != null)
            {
                return;
            }

            m_curItem = PumpTutorialItem(e);
            if (m_curItem != null)
            {
                m_display = Display(m_curItem);
                if (m_display != null)
                {
                    m_curItem.HasTriggered = true;
                    if(IsDebug)
                    {
                        Logger.LogError("trigger tutorial: " + e.ToString() + " itemID:" + m_curItem.Conf.id);
                    }

                    // The frame is activated after the display exists and before Show, because
                    // tips and dialogue are drawn through TutorialFrame.
                    m_tutorialFrame = App.UI.Active(FrameID.TUTORIAL_FRAME) as TutorialFrame;
                    if (m_display == null)
                    {
                        return;
                    }

                    m_display.Show();
                }
                else
                {
                    HideCurTutorialItem();
                }
            }
        }

        /// <summary>
        /// Only the head of each queue is tested, so a tutorial's items trigger strictly in order.
        /// Queues are visited in the dictionary's enumeration order, and the first match wins. An
        /// item marked notRemove stays queued and can trigger again.
        /// </summary>
        Item PumpTutorialItem(EventBase e)
        {
            foreach (var itemList in m_itemDicList.Values)
            {
                if (itemList.Count == 0)
                {
                    continue;
                }

                if (CheckTriggerTutorial(e, itemList[0]))
                {
                    Item item = itemList[0];
                    if (item.Conf.notRemove == false)
                    {
                        itemList.RemoveAt(0);
                    }

                    item.Event = e;
                    return item;
                }
            }

            return null;
        }



        /// <summary>
        /// Needs non-empty tip text, exactly two offset values and an open tutorial frame; the tip
        /// is placed at z -100.
        /// </summary>
        public void ShowTip(TutorialItemConfig conf)
        {
            if (conf.tip != string.Empty && conf.tipOffset.Length == 2)
            {
                if (Singleton<TutorialManager>.Get().TutorialFrame == null)
                {
                    return;
                }

                Singleton<TutorialManager>.Get().TutorialFrame.ShowTip(conf.tip, new Vector3(conf.tipOffset[0], conf.tipOffset[1], -100), (ANIM_DIR)conf.tipAnimDir);
            }
        }

        public void HideTip()
        {
            if (Singleton<TutorialManager>.Get().TutorialFrame == null)
            {
                return;
            }

            Singleton<TutorialManager>.Get().TutorialFrame.HideTip();
        }

        /// <summary>
        /// Resets the queues, the finished set, the current item and the frame reference. Finished
        /// tutorials return only after LoadTutorialData runs again.
        /// </summary>
        public void Clear()
        {
            m_itemDicList = new Dictionary<int, List<Item>>();
            m_display = null;
            m_curItem = null;
            m_tutorialFrame = null;
            m_finishTutorialDic = new Dictionary<int, int>();
        }
    }
}
