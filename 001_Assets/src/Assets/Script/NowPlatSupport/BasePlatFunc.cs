/*
 * Shared base component for platform SDK support. It keeps the login UID, the details of the
 * pending purchase and the handlers the game registers. It also exposes entry methods that raise
 * those handlers when a platform result arrives. Handlers must be registered through the
 * Set...CallBack methods first; a matching ...CallBack method does nothing when no handler was
 * set. The Android helpers fetch the current Unity activity through UnityPlayer, call a Java
 * method on it and swallow any exception.
 */
using UnityEngine;
using System;

class BasePlatFunc : MonoBehaviour
{
    //登录的UID
    protected string uid;
    protected bool _isLogined = false;
    //付费回调
    protected Action<PlatConfig.PayResult> PayCallBackDelegate;
    //登录回调
    protected Action<string> loginCallBackDelegate;
    //切换账号回调
    protected Action<string> switchCallBackDelegate;

    protected Action resumeCallBackDelegate;

    protected Action quitCallBackDelegate;
    //充值商品id
    protected int payGoodID;
    protected int payCount;
    protected int payAmount;
    protected string payGoodName;
    protected string payyGoodDesc;

    public IPlatFuncs GetPlatFunc()
    {
        // Always returns null here; PlatMgr gets the platform interface from the GetPlatFunc
        // component.
        return null;
    }

    public string GetUID()
    {
        return uid;
    }

    public void SetUID(string uid)
    {
        this.uid = uid;
    }

    /// <summary>
    /// Only stores the purchase details. CALVANIXMgr later reads payGoodID when it starts the SDK
    /// purchase and when it reports a successful one, so this must be called before paying.
    /// </summary>
    public void SetPay(int goodID,int count,int amount,string goodName,string goodDesc)
    {
        this.payGoodID          =goodID;
        this.payAmount          =amount;
        this.payCount           =count;
        this.payGoodName        =goodName;
        this.payyGoodDesc       =goodDesc;

    }

    public void SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack)
    {
            PayCallBackDelegate =PayCallBack;
    }

    public void SetLoginCallBack(Action<string>  loginCallBack)
    {
        this.loginCallBackDelegate = loginCallBack;
    }

    public void SetSwitchCallBack(Action<string> switchCallBack)
    {
        this.switchCallBackDelegate =switchCallBack;
    }

    public void SetResumeCallBack(Action resumeCallBack)
    {
        this.resumeCallBackDelegate = resumeCallBack;
    }

    public void SetQuitCallBack(Action quitCallBack)
    {
        this.quitCallBackDelegate = quitCallBack;
    }


    public bool isLogined()
    {
        return _isLogined;
    }



    /// <summary>
    /// Converts the text to PayResult by exact, case-sensitive enum name, so "success" maps while
    /// "Success" or an unknown word makes Enum.Parse throw. The conversion only runs when a handler
    /// is registered.
    /// </summary>
    public void PayCallBack(string payResult)
    {
        Debug.Log("BasePlatFunc PayCallBack(" + payResult + ")");
        if (PayCallBackDelegate != null)
        {
            PayCallBackDelegate((PlatConfig.PayResult)Enum.Parse(typeof(PlatConfig.PayResult), payResult));
        }
    }

    public void QuitCallBack()
    {
        if (quitCallBackDelegate != null)
        {
            quitCallBackDelegate();
        }
    }


    /// <summary>
    /// APP退回到前台回调
    /// </summary>
    public void ResumeCallBack()
    {
        if (resumeCallBackDelegate != null)
        {
            resumeCallBackDelegate();
        }
    }

    public void SwitchCallBack(string switchResult)
    {
        if (this.switchCallBackDelegate != null)
        {
            this.switchCallBackDelegate(switchResult);
        }

    }

    /// <summary>
    /// Base answer; CALVANIXMgr declares its own version returning false, which a call through a
    /// BasePlatFunc reference does not reach.
    /// </summary>
    public bool IsNeedPayID()
    {
        return true;
    }

    void OnDestroy()
    {
        Debug.Log("UCManager::BasePlatFunc::OnDestroy()");
    }

    // 玩家登陆统计
    public void RoleLogin()
    {
    }

    // 玩家创建统计
    public void CreateRole()
    {
    }

    public void ScheduleNotification(string delayMills, string notiID, string title, string message)
    {
        // Any failure, for example when there is no Android activity, is caught and ignored, so
        // the notification is silently dropped.
        try
        {
            Debug.LogError("delayMills is " + delayMills + " | notiID is " + notiID + " | title is " + title + " | message is " + message);
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ScheduleNotification", delayMills, notiID, title, message);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns the registration ID the activity reports, or an empty string when the Java call
    /// fails.
    /// </summary>
    public string QueryRegistrationID()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            return jo.Call<string>("QueryRegistrationID");
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the activity's package name, or an empty string when the Java call fails.
    /// </summary>
    public string QueryBundleID()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            return jo.Call<string>("GetPackageName");
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    /// <summary>
    /// A failed Java call is ignored, so the start or stop request is lost without notice.
    /// </summary>
    public void SetJPushStatus(bool isStart)
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (isStart)
                jo.Call("StartJPush");
            else
                jo.Call("StopJPush");
        }
        catch (Exception)
        {
        }
    }
}
