// Stand-in for NGUI's UIEventListener as this game's copy of NGUI had it: it turns the messages
// UICamera sends (OnClick, OnPress, OnDrag) into delegate calls. Clicks go through the game's
// InputManager (the tutorial's gate: it registers listeners, checks validateOP, reports the click
// and then calls onClick); this engine cannot name that class, so it is found by name at run time,
// and without it onClick is called directly. Written for this project; not NGUI's code.
using System;
using System.Reflection;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    [NonSerialized] public VoidDelegate onClick;
    [NonSerialized] public BoolDelegate onPress;
    [NonSerialized] public VectorDelegate onDrag;

    [NonSerialized] int mRegisteredId;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void Awake() { Register(); }

    void OnDestroy()
    {
        if (mRegisteredId != 0 && GameInput.Unregister != null) GameInput.Unregister(mRegisteredId);
        mRegisteredId = 0;
    }

    void OnClick()
    {
        GameInput.Resolve();
        if (GameInput.HandleOnClick != null)
        {
            Register();
            GameInput.HandleOnClick(gameObject);
        }
        else if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    void Register()
    {
        GameInput.Resolve();
        if (mRegisteredId != 0 || GameInput.Register == null) return;
        mRegisteredId = gameObject.GetInstanceID();
        GameInput.Register(mRegisteredId, this);
    }

    // The game's InputManager (global namespace): RegistUIEventListener(int, UIEventListener),
    // UnRegistUIEventListener(int), HandleOnClick(GameObject). Looked up until found.
    static class GameInput
    {
        public static Action<int, UIEventListener> Register;
        public static Action<int> Unregister;
        public static Action<GameObject> HandleOnClick;
        static bool s_Found;

        public static void Resolve()
        {
            if (s_Found) return;
            Type t = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType("InputManager", false)) != null) break;
            if (t == null) return;
            s_Found = true;
            Action<int, UIEventListener> register = Bind<Action<int, UIEventListener>>(t, "RegistUIEventListener");
            Action<GameObject> handle = Bind<Action<GameObject>>(t, "HandleOnClick");
            if (register == null || handle == null) return;
            Register = register;
            HandleOnClick = handle;
            Unregister = Bind<Action<int>>(t, "UnRegistUIEventListener");
        }

        static T Bind<T>(Type t, string name) where T : Delegate
        {
            MethodInfo m = t.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
            return m == null ? null : (T)Delegate.CreateDelegate(typeof(T), m, false);
        }
    }
}
