// Stand-in for the billing part of the platform SDK behind UnityPlayerActivity (the store payment and the
// publisher's third-party payment that CALVANIXMgr drives). There is no store here: every payment ends
// unpaid, answered on a later frame as the SDK answers a payment the player did not complete:
//   doSdkPay(goodID)        -> PayCallBack("{\"result\":\"fail\"}") (CALVANIXMgr parses the JSON);
//   doCYLETIAPay(...)       -> SecPayCallBack("fail").
// Only a test may make the next store payment go through (PayNext): then doSdkPay answers
// PayCallBack({"result":"success","signData":<the store's purchase: orderId, productId = goodID,
// purchaseTime>,"Signature":""}) once, as the store reports a purchase.
// Written for this project from the game's calls; not the SDK maker's code.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static partial class AndroidSdk
    {
        // Set by a test only: the next store payment is answered paid, then the switch turns off.
        public static bool PayNext;

        static int s_Orders;

        // The SDK's billing: answers doSdkPay and doCYLETIAPay of the activity; null for anything else.
        public static object Billing(string className, string method, object[] args)
        {
            if (className != Activity) return null;
            if (method == "doSdkPay")
            {
                string message = "{\"result\":\"fail\"}";
                if (PayNext)
                {
                    PayNext = false;
                    string goodID = args.Length > 0 ? Convert.ToString(args[0], CultureInfo.InvariantCulture) : string.Empty;
                    long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
                    string purchase = "{\"orderId\":\"GPA." + (++s_Orders).ToString("D4") + "-" + now + "\",\"productId\":\"" + goodID
                        + "\",\"purchaseTime\":" + now + ",\"purchaseState\":0}";
                    message = "{\"result\":\"success\",\"signData\":\"" + purchase.Replace("\"", "\\\"") + "\",\"Signature\":\"\"}";
                }
                Post(s_CallbackObject, "PayCallBack", message);
            }
            else if (method == "doCYLETIAPay")
            {
                Post(s_CallbackObject, "SecPayCallBack", "fail");
            }
            return null;
        }
    }
}
