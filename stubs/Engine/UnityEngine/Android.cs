// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass, the bridge to the platform SDK
// (sign-in, billing, push). There is no Java here: each call is logged as "[sdk] Class.method(args)"
// and offered to AndroidSdk.Handler; unanswered calls return the type's default. The one field the
// game reads, UnityPlayer.currentActivity, is an AndroidJavaObject for the activity.
// Written for this project from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    // Not Unity's: where the platform SDK stand-in is plugged in.
    public static partial class AndroidSdk
    {
        public const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        public const string Activity = "com.unity3d.player.UnityPlayerActivity";

        // Consulted first for every call: (Java class name, method or field name, arguments) -> the
        // answer, or null for "not handled" (then the default of the asked type is returned).
        public static Func<string, string, object[], object> Handler;

        // What the SDK's Java side does to answer the game: UnityPlayer.UnitySendMessage(object, method, message).
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Debug.Log("[sdk] UnitySendMessage(" + gameObjectName + ", " + methodName + ", " + message + ")");
            GameObject go = GameObject.Find(gameObjectName);
            if (go == null) { Debug.LogError("[sdk] UnitySendMessage: no object " + gameObjectName); return; }
            go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
        }

        // args null: a field is read.
        internal static object Call(string className, string member, object[] args)
        {
            var parts = new List<string>();
            foreach (object a in args ?? new object[0]) parts.Add(a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture));
            Debug.Log("[sdk] " + className.Substring(className.LastIndexOf('.') + 1) + "." + member + (args == null ? "" : "(" + string.Join(", ", parts) + ")"));
            Func<string, string, object[], object> handler = Handler;
            object answer = handler == null ? null : handler(className, member, args ?? new object[0]);
            if (answer == null && className == UnityPlayer && member == "currentActivity") answer = new AndroidJavaObject(Activity, false);
            return answer;
        }

        internal static T As<T>(object answer)
        {
            if (answer == null) return default(T);
            if (answer is T t) return t;
            return (T)Convert.ChangeType(answer, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            AndroidSdk.Call(className, "<init>", args ?? new object[0]);
        }

        // An object the Java side already has (a class, the activity): nothing is constructed.
        internal AndroidJavaObject(string className, bool construct) { m_ClassName = className; }

        public string className { get { return m_ClassName; } }

        public void Call(string methodName, params object[] args) { AndroidSdk.Call(m_ClassName, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return AndroidSdk.As<T>(AndroidSdk.Call(m_ClassName, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { AndroidSdk.Call(m_ClassName, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return AndroidSdk.As<T>(AndroidSdk.Call(m_ClassName, methodName, args)); }
        public T GetStatic<T>(string fieldName) { return AndroidSdk.As<T>(AndroidSdk.Call(m_ClassName, fieldName, null)); }
        public void SetStatic<T>(string fieldName, T value) { AndroidSdk.Call(m_ClassName, "set " + fieldName, new object[] { value }); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
