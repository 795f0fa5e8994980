using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SysUtil
{
    // A failed check is logged; the caller goes on and handles the bad value itself.
    public static void Assert(bool condition, string msg)
    {
        if (!condition) {
            Logger.LogError("Assert failed: " + msg);
        }
    }

    public static string CreateGUID()
    {
        return Guid.NewGuid().ToString("N");
    }

    public static Dictionary<K, V> CloneDictionary<K, V>(Dictionary<K, V> dic)
    {
        return dic == null ? null : new Dictionary<K, V>(dic);
    }

    // Drops the delegates of the object's UIEventListener (a pooled icon keeps those of its last use).
    public static void ClearUIEventListenerDelegate(GameObject go)
    {
        UIEventListener listener = go ? go.GetComponent<UIEventListener>() : null;
        if (listener != null)
        {
            listener.onClick = null;
            listener.onPress = null;
            listener.onDrag = null;
        }
    }

    // The component of that type on the object, added when it has none.
    public static T GetComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }
}
