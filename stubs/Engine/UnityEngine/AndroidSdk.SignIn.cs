// Stand-in for the sign-in part of the platform SDK behind UnityPlayerActivity (the publisher's account
// SDK that CALVANIXMgr drives); AndroidSdk.Handler's default answer is SignIn's, else Billing's, else Push's.
//   Init(objectName, ...)  remembers the object the SDK answers through UnitySendMessage.
//   Login()                signs in the account typed on the game's login screen (its shown UIInput named
//                          AccountInput) and, on a later frame, answers LoginCallBack as the SDK does:
//                          "cyletia,<account uid>,<token>,<isNewReg>" (an account the SDK already knows,
//                          so isNewReg is false); an empty account is not signed in and answers "cancel".
//                          The uid is the SDK's user id, a number (CALVANIXMgr parses it as an int): each
//                          account has its own, the same at each sign-in (UserId). An account typed as a
//                          user id (a number, as the SDK answers them: the game remembers the id it was
//                          given) signs in as that user.
// Other calls are not answered here. A test that needs another answer sets AndroidSdk.Handler to its own
// function and passes the rest to the one it replaces.
// Written for this project from the game's calls; not the SDK maker's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static partial class AndroidSdk
    {
        static string s_CallbackObject = "PlatObj";
        static readonly List<KeyValuePair<int, string[]>> s_Pending = new List<KeyValuePair<int, string[]>>();
        static GameObject s_Thread;

        static AndroidSdk()
        {
            Handler = (className, method, args) => SignIn(className, method, args) ?? Billing(className, method, args) ?? Push(className, method, args);
        }

        // The SDK's sign-in: answers Init and Login of the activity; null for anything else.
        public static object SignIn(string className, string method, object[] args)
        {
            if (className != Activity) return null;
            if (method == "Init" && args.Length > 0)
            {
                s_CallbackObject = Convert.ToString(args[0]);
            }
            else if (method == "Login")
            {
                string account = TypedAccount();
                string answer = account.Length == 0 ? "cancel" : "cyletia," + UserId(account) + "," + Guid.NewGuid().ToString("N") + ",false";
                Post(s_CallbackObject, "LoginCallBack", answer);
            }
            return null;
        }

        // UnitySendMessage on a frame after this one, as the SDK's Java thread answers.
        public static void Post(string gameObjectName, string methodName, string message)
        {
            if (s_Thread == null)
            {
                s_Thread = new GameObject("AndroidSdk");
                s_Thread.AddComponent<SdkThread>();
                Object.DontDestroyOnLoad(s_Thread);
            }
            s_Pending.Add(new KeyValuePair<int, string[]>(Time.frameCount, new[] { gameObjectName, methodName, message }));
        }

        // The user id of an account: a hash of its name (FNV-1a) below 2^31, so the same account keeps its id;
        // a user id typed as the account is that user's.
        public static string UserId(string account)
        {
            int id;
            if (int.TryParse(account, NumberStyles.None, CultureInfo.InvariantCulture, out id)) return id.ToString(CultureInfo.InvariantCulture);
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(account)) hash = (hash ^ b) * 16777619;
            return (hash & 0x7fffffff).ToString(CultureInfo.InvariantCulture);
        }

        static string TypedAccount()
        {
            GameObject field = GameObject.Find("AccountInput");
            UIInput input = field != null ? field.GetComponent<UIInput>() : null;
            return input != null ? input.text.Trim() : string.Empty;
        }

        // Delivers the posted messages once their frame has passed.
        class SdkThread : MonoBehaviour
        {
            void Update()
            {
                foreach (KeyValuePair<int, string[]> m in s_Pending.ToArray())
                {
                    if (m.Key >= Time.frameCount) continue;
                    s_Pending.Remove(m);
                    UnitySendMessage(m.Value[0], m.Value[1], m.Value[2]);
                }
            }
        }
    }
}
