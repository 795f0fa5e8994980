/*
 * Routes clicks on UI objects to listeners registered under the object's instance ID. Before a
 * listener's onClick runs, an optional validateOP hook can veto the click, and each click that is
 * allowed is reported to the tutorial manager first.
 */
using System.Collections.Generic;
using UnityEngine;

using tutorial;

// 点击管理类
public class InputManager
{
    static Dictionary<int, UIEventListener> s_listenerDic = new Dictionary<int, UIEventListener>();

    public static ValidateClickOp validateOP = null;
    public delegate bool ValidateClickOp(UIEventListener listener);

    public static void RegistUIEventListener(int guid, UIEventListener listener)
    {
        // The first listener registered for a guid is kept, and a later registration with the same
        // guid is ignored.
        if (!s_listenerDic.ContainsKey(guid))
        {
            s_listenerDic.Add(guid, listener);
        }
    }

    public static void UnRegistUIEventListener(int guid)
    {
        if (s_listenerDic.ContainsKey(guid))
        {
            s_listenerDic.Remove(guid);
        }
    }

    // 根据游戏对象取得监听对象并执行点击
    public static void HandleOnClick(GameObject go)
    {
        // The lookup key is the clicked object's instance ID, so listeners must be registered with
        // that ID to receive clicks.
        if (go && s_listenerDic.ContainsKey(go.GetInstanceID()))
        {
            UIEventListener listener = s_listenerDic[go.GetInstanceID()];
            
            UIEventListener.VoidDelegate dele = listener.onClick;

            if (dele == null)
            {
                return;
            }

            bool allowInput = true;
            if (validateOP != null)
            {
                // When validateOP is null, every click is allowed. When it is set, its return
                // value decides whether the click is allowed.
                allowInput = validateOP(listener);
            }

            if (allowInput && dele != null)
            {
				// The tutorial receives the action before the click handler runs.
				Singleton<TutorialManager>.Get().SendAction(new ActionClickButton(listener));
				dele(go);
            }
        }
    }
}
