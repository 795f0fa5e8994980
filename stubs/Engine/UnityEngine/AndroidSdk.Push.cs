// Stand-in for the push part of the platform SDK behind UnityPlayerActivity (the push service that
// NotificationCenter drives). There is no push service here: StartJPush, StopJPush and ScheduleNotification
// are accepted and do nothing; the device is registered once, so QueryRegistrationID answers the same
// registration id for the whole run, as the service answers a registered device.
// Written for this project from the game's calls; not the SDK maker's code.
using System;

namespace UnityEngine
{
    public static partial class AndroidSdk
    {
        static string s_RegistrationId;

        // The SDK's push: answers QueryRegistrationID of the activity; null for anything else.
        public static object Push(string className, string method, object[] args)
        {
            if (className != Activity || method != "QueryRegistrationID") return null;
            if (s_RegistrationId == null) s_RegistrationId = Guid.NewGuid().ToString("N").Substring(0, 16);
            return s_RegistrationId;
        }
    }
}
