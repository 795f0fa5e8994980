/*
 * Android platform component that drives login and payment through Java methods on the current
 * Unity activity. It turns the string results sent back into game actions. Start keeps the object
 * across scene loads and calls Init, which passes the GameObject name and any saved platform
 * credentials to the native side. LoginCallBack parses the login reply into the parameters
 * dictionary, uid and flags, and LoginGame later uses them to authenticate with the game server.
 * Pay starts either the SDK purchase for payGoodID or the SecPay route with a JSON remark, and
 * PayCallBack and SecPayCallBack report results to the registered handler.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 台湾平台SDK
/// </summary>
class CALVANIXMgr : BasePlatFunc,IPlatCallBack,IPlatFuncs
{
    //暂存参数
    Dictionary<string,object> parameters;
    /// <summary>
    /// Set when LoginGame authenticates with the stored game account. The next RoleLogin or
    /// CreateRole then attaches the platform uid once and clears it.
    /// </summary>
    bool isCustomLogin = false;
    /// <summary>
    /// Taken from the optional fourth field of a "cyletia" login reply; false when that field is
    /// absent.
    /// </summary>
    bool isNewReg = false;
    /// <summary>
    /// Chooses the SecPay route in Pay; it starts false, which makes Pay use the SDK purchase
    /// route.
    /// </summary>
    bool isThirdPay = false;

    // Use this for initialization
    void Start ()
    {
        // Keeps the platform object, whose name Init hands to the native side, alive across scene
        // loads.
        DontDestroyOnLoad(this);
        LoginFrame.LOGONAME = "logo_en";
        parameters =new Dictionary<string, object>();
        Init();
    }

    private void Init()
    {
        try
        {
            // PlayerPrefs.GetString returns an empty string for a missing key, so a fresh install
            // passes empty credentials. LoginCallBack deletes these keys after each non-empty
            // reply.
            string platName = PlayerPrefs.GetString("platName");
            string platPWord = PlayerPrefs.GetString("platPWord");

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Init", gameObject.name, platName, platPWord);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 平台自动登录
    /// </summary>
    public void LoginPlat()
    {
        //由于渠道包需要检测端口，所以登陆平台在检测游戏版本后，然后请求平台登陆，游戏服登陆最好先检测游戏通知公告后，然后再请求服务器登陆
        CheckUpdate(); 
    }

    public void LoginServer()
    {
        LoginGame();
    }


    /// <summary>
    /// Needs LoginCallBack to have stored "loginway" first, because the dictionary indexer throws
    /// KeyNotFoundException otherwise. For "cyletia" it uses the stored account name and password
    /// only when isCustomExist holds and the reply flagged a new registration, and it marks
    /// isCustomLogin so the uid is attached after role login or creation. Otherwise it
    /// authenticates by platform uid.
    /// </summary>
    public void LoginGame()
    {
        LoginFrame loginFrame = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
        // The selected server's ID is sent as text with every playerAuth call.
        string ServerID = loginFrame.CurServerInfo.ServerID.ToString();

        if (parameters["loginway"] == "facebook")
        {
            // The stored username is lowercased before it is sent as the account name.
            App.RPC.Remote.playerAuth(parameters["username"].ToString().ToLower(), SysConf.VERSION, "android", true, "FaceBook_Android", "31", string.Empty, string.Empty, string.Empty, string.Empty, ServerID);
            isCustomLogin = false;
        }
        else if (parameters["loginway"] == "cyletia")
        {
            if (isCustomExist() && isNewReg)
            {
                Debug.Log("CustomLoginGame name = " + (App.Prop.Account.Name));
                App.RPC.Remote.playerAuth(App.Prop.Account.Name, SysConf.VERSION, "android", false, GetPlatName(), GetPlatID(), App.Prop.Account.Name, App.Prop.Account.Password, string.Empty, string.Empty, ServerID);
                isCustomLogin = true;

            }
            else
            {
                Debug.Log("NormalLoginGame");
                App.RPC.Remote.playerAuth(uid, SysConf.VERSION, "android", true, GetPlatName(), GetPlatID(), string.Empty, string.Empty, string.Empty, string.Empty, ServerID);
                isCustomLogin = false;
            }
        }

        ShowToolBar(true);
    }


    private string GetPlatID()
    {
        return "16";
    }

    /// <summary>
    /// Replaces the stored uid and asks the server to attach it to the current game account under
    /// this platform's ID.
    /// </summary>
    public void CustomRegBind(string uid)
    {
        this.uid = uid;
        Debug.LogError("CustomRegBind() spid = " + uid+", cpid = "+App.Prop.Account.Name);
        App.RPC.Remote.playerAttachAccount(uid, GetPlatID());
    }

    /// <summary>
    /// parameters is created in Start, so this method and the others that read it throw before
    /// Start has run. An existing key is removed first so Add never throws on a duplicate, and the
    /// newest value wins.
    /// </summary>
    public void SetParameter(string label, object obj)
    {
        if (parameters.ContainsKey(label))
        {
            parameters.Remove(label);
        }
        parameters.Add(label, obj);
    }

    public void ClearParams()
    {
        parameters.Clear();
    }

    public void Pause()
    {
        
    }

    public void Quit()
    {

    }

    public void ShowToolBar(bool isShow)
    {
    }

	public void ShowAccountManager()
	{
		// Throws on every call, so account management cannot be offered on this platform.
		throw new Exception("not support yet");
	}

    public void LoginCallBack(string result)
    {
        // A null or empty reply is only logged; login state and saved credentials stay as they
        // were.
        if (string.IsNullOrEmpty(result))
        {
            Debug.LogError("logincallback empty");
            return;
        }
        Debug.Log("LoginCallBack:" + result);

        // Saved credentials are dropped on any non-empty reply, failures included, so the next
        // Init passes empty strings.
        PlayerPrefs.DeleteKey("platName");
        PlayerPrefs.DeleteKey("platPWord");

        // The expected form is type,id,token with an optional fourth true/false field. For
        // example, "cyletia,123,abc,true" sets uid to "123" and isNewReg to true. A reply with
        // fewer than three fields is treated as failure or cancel.
        string[] infos = result.Split(',');
        if (infos.Length < 3)//fail or cancel
        {
            Debug.LogError("logincallback fail/cancel");
            return;
        }
            
        // A first field of "0" stores the name and token in parameters. The handler receives the
        // whole raw reply, not just an ID.
        if (infos[0] == "0")//facebook
        {
            AddParameter("loginway", "facebook");
            AddParameter("username", infos[1]);
            AddParameter("token", infos[2]);

            _isLogined = true;
            if (loginCallBackDelegate != null)
            {
                loginCallBackDelegate(result);
            }
        }
        else if (infos[0] == "cyletia")
        {
            AddParameter("loginway", "cyletia");
            uid =infos[1];
            string token=infos[2];
            // The length check keeps a three-field reply valid, with isNewReg false; bool.Parse
            // throws if a fourth field is not true or false text.
            isNewReg = infos.Length > 3 && bool.Parse(infos[3]);
            _isLogined = true;
            if (loginCallBackDelegate != null)
            {
                loginCallBackDelegate(result);
            }
        }
        else
        {
            // Any other type shows a retry message whose OK action reopens the connecting frame;
            // login state stays unchanged.
            MsgFrame.ActiveOK("登入失敗，請重試！", () =>
            {
                App.UI.Active(FrameID.CONNECTING_FRAME);
            });
        }
    }

    /// <summary>
    /// Same replace-then-add rule as SetParameter, limited to string values.
    /// </summary>
    private void AddParameter(string label,string val)
    {
        if (parameters.ContainsKey(label))
        {
            parameters.Remove(label);
        }

        parameters.Add(label, val);
    }

    /// <summary>
    /// True only when a game account name is stored and no attached name exists yet, for example
    /// Name "abc" with an empty AttachName.
    /// </summary>
    private bool isCustomExist()
    {
        Debug.Log("CALVANIXMgr::isCustomExist() name = " + App.Prop.Account.Name + ", AttachName = " + App.Prop.Account.AttachName);
        if (!string.IsNullOrEmpty(App.Prop.Account.Name) && string.IsNullOrEmpty(App.Prop.Account.AttachName))
            return true;

        return false;
    }
    /// <summary>
    /// 付费回调
    /// </summary>
    /// <param name="message">
    /// result是回调结果
    /// signData 回调加密过后的数据
    /// 只有当result=OK的时候才有signData和Signature两个参数
    /// signData是加密的数据，Signature是对 signData 数据进行签名验证的签名
    /// </param>
    public void PayCallBack(string message)
    {
        // Declared separately from the base PayCallBack and expects JSON rather than bare text.
        // The handler is told first. Then, only on success, the whole message goes to the server
        // as payOrders together with payGoodID, so SetPay must have set the goods ID for this
        // purchase.
        Debug.Log("PayCallBack:" + message);
        JSONNode messageData = JSON.Parse(message);
        string payResult = (string)messageData["result"];
        Debug.Log("GooglePlayManager::PayCallBack(" + payResult + ")  message:"+message);

        // The "result" field must be an exact PayResult name such as "success"; any other value
        // makes Enum.Parse throw before the handler runs.
        PlatConfig.PayResult payR=(PlatConfig.PayResult)Enum.Parse(typeof(PlatConfig.PayResult), payResult);
        if (PayCallBackDelegate != null)
        {
            PayCallBackDelegate(payR);
        }

        if (payR == PlatConfig.PayResult.success)
        {
            string signData = (string)messageData["signData"];
            string Signature = (string)messageData["Signature"];

            RechargeWrap wrap = new RechargeWrap();
            wrap.platform = GetPlatName();
            wrap.payOrders = message;
            wrap.goldStoreID = payGoodID;
            wrap.gameAccount = App.Prop.Account.Name;//账户已保存
            App.RPC.Remote.playerRecharge(wrap);
            Debug.Log("App.RPC.Remote.playerRecharge:  platform:" + GetPlatName() + "  payOrders:" + message + "  goldStoreID:" + payGoodID + " gameAccount: " + App.Prop.Account.Name);
        }
        else
        {
            Debug.LogError("pay failed");
        }
    }

    public bool isPlat()
    {
        return true;
    }

    public string GetPlatName()
    {
        return "GooglePlay_Android";
    }

    /// <summary>
    /// With isThirdPay set, payID is read as bool text: "true" goes to SecPay("card"), and anything
    /// else, including text TryParse rejects, goes to SecPay with an empty string. Otherwise payID
    /// is only logged, and the SDK receives payGoodID.
    /// </summary>
    public void Pay(string payID)
    {
        if (isThirdPay)
        {
            bool isCardService = false;
            bool.TryParse(payID, out isCardService);
            SecPay(isCardService ? "card" : string.Empty);
            App.UI.DeActive(FrameID.SLOADING_FRAME);
        }
        else
        {
            try
            {
                Debug.Log("Pay(string payID):" + payID);
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("doSdkPay", payGoodID.ToString());
                Debug.Log("doSdkPay:" + payGoodName + "  " + payID + "  " + payGoodID);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    public void PlatLoginResp(string loginResp)
    {
    }

    public int GetPlatPayConfig()
    {
        return 4;
    }

    public bool isShowToolBarButton()
    {
        return false;
    }

    /// <summary>
    /// Reports "no update" to its own callback, so every call ends in the native Login.
    /// </summary>
    public void CheckUpdate()
    {
        CheckUpdateCallBack("false");
    }


    public void CheckUpdateCallBack(string result)
    {
        // Only true or false text is accepted; any other value makes bool.Parse throw. A true
        // result does nothing.
        bool update = bool.Parse(result);
        if (update)
        {
        }
        else
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("Login");
            }
            catch(Exception)
            {}

        }
    }

    public bool IsNeedPayID()
    {
        return false;
    }

    /// <summary>
    /// Unlike most native calls here, this one has no try/catch, so a failed Java call throws to
    /// the caller.
    /// </summary>
    public bool isWifi()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        return jo.Call<bool>("IsWifi");
    }


    /// <summary>
    ///  玩家登陆统计
    /// </summary>
    public new void RoleLogin()
    {
        // Hides the base RoleLogin, so a call through a BasePlatFunc reference runs the empty base
        // version. After reporting the role login, it attaches the uid if the last LoginGame used
        // the stored account, clearing the flag first so the attach happens once.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("doRoleLogin",App.Prop.Account.Name );

        if (isCustomLogin)
        {
            isCustomLogin = false;
            App.RPC.Remote.playerAttachAccount(uid, GetPlatID());
        }
    }

    /// <summary>
    /// Gathers server, player and account details for the native doCYLETIAPay call; any exception
    /// is logged and the payment is not started.
    /// </summary>
    public void SecPay(string payID)
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            LoginFrame loginFrame = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
            int serverId = loginFrame.CurServerInfo.ServerID;
            // A server ID of 0 is replaced by a random value from 1 to int.MaxValue - 1.
            if (serverId == 0)
                serverId = new System.Random().Next(1, int.MaxValue);
            string serverName = loginFrame.CurServerInfo.Name;
            int playerId = 0;//角色ID
            // A numeric uid is used directly, but int.Parse throws on non-numeric text and the
            // catch then skips the payment. Without a uid, the player ID becomes the seconds
            // elapsed since the fixed reference time in the code, measured on the local clock.
            if (uid != null && uid.Length > 0)
                playerId = int.Parse(uid);
            else
            {
                DateTime _dtFrom = System.Convert.ToDateTime("1970-1-1 8:00:00");
                TimeSpan diff = DateTime.Now - _dtFrom;
                playerId = (int)diff.TotalSeconds;
            }
            string playerName = string.Empty;
            // Only the login branch whose first field is "0" stores "username", so other logins
            // send an empty player name.
            if (parameters.ContainsKey("username"))
            {
                playerName = parameters["username"].ToString();
            }

            // Uses the player name when it is non-empty and falls back to the account name.
            string accountName = App.Prop.Player.Name.Length == 0 ? App.Prop.Account.Name : App.Prop.Player.Name;
            string jsonData = GetRemark(payID);
            jo.Call("doCYLETIAPay", string.Empty, serverId, serverName, playerId, playerName, 0, accountName, 0f, jsonData);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// Builds the JSON remark sent with SecPay from the account, platform, level, card flag and
    /// server ID.
    /// </summary>
    private string GetRemark(string payID)
    {
        Debug.Log("GetRemark");
        LoginFrame loginFrame = (LoginFrame)App.UI.GetFrame(FrameID.LOGIN_FRAME);
        int serverId = loginFrame.CurServerInfo.ServerID;
        JSONClass values = new JSONClass();
        values["accout"] = App.Prop.Account.Name;
        values["attachAccount"] = App.Prop.Account.AttachName;
        values["platForm"] = GetPlatName();
        values["accountLevel"] = App.Prop.Player.Level.ToString();
        // Only the exact text "card" sets this flag to "1".
        values["card"] = payID.Equals("card") ? "1" : "0";
        values["serverID"].AsInt = serverId;
        JSONClass payDic = new JSONClass();
        // payAccount maps each first-charge goods entry in this platform's group
        // (GetPlatPayConfig) to how many times it was bought, or 0 if never. For example, an entry
        // with id 101 bought twice adds "101": 2.
        foreach (GoldStoreConfig conf in GoldStoreConfig.arr)
        {
            if (conf.group != GetPlatPayConfig()) continue;
            if(!conf.isFirstCharge) continue;
            int count = 0;
            if (App.Prop.RechargeDic.ContainsKey(conf.id))
                count = App.Prop.RechargeDic[conf.id];
            payDic[conf.id.ToString()].AsInt = count;
        }
        values.Add("payAccount", payDic);
        Debug.Log("jsondata = " + values.ToString());
        return values.ToString();
    }

    /// <summary>
    /// Receives bare result text from the SecPay route. Unlike the base PayCallBack, it parses even
    /// when no handler is set, so an unknown name throws either way.
    /// </summary>
    public void SecPayCallBack(string message)
    {
        PlatConfig.PayResult payResult = (PlatConfig.PayResult)Enum.Parse(typeof(PlatConfig.PayResult), message);
        if (PayCallBackDelegate != null)
        {
            PayCallBackDelegate(payResult);
        }
    }

    /// <summary>
    /// 玩家创建统计
    /// </summary>
    public new void CreateRole()
    {
        // Hides the base CreateRole in the same way as RoleLogin and applies the same one-time uid
        // attach.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("doRoleCreate", App.Prop.Account.Name);

        if (isCustomLogin)
        {
            isCustomLogin = false;
            App.RPC.Remote.playerAttachAccount(uid, GetPlatID());
        }
    }

    /// <summary>
    /// Like isWifi, these reporting calls are not caught, so a failed Java call throws to the
    /// caller.
    /// </summary>
    public void PayResult(int goodID, int goodAmount)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("PayResult", goodID, goodAmount);
    }

    public void lvUp(int from,int to)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("LvUp",from,to);
    }

    /// <summary>
    /// 平台切换回调(复写基类，添加自己的功能)
    /// </summary>
    /// <param name="switchResult"></param>
    public new void SwitchCallBack(string switchResult)
    {
        // The registered switch handler runs first, and the logged-in flag is cleared after it
        // returns. A call through a BasePlatFunc reference skips this reset.
        base.SwitchCallBack(switchResult);
        _isLogined = false;
    }

    public void Players_level(int Not_upgrade, int Have_upgrade)
    {

    }

    /// <summary>
    /// The explicit interface members below only forward to the inherited BasePlatFunc methods of
    /// the same name.
    /// </summary>
    string IPlatFuncs.GetUID()
    {
        return GetUID();
    }

    void IPlatFuncs.SetUID(string uid)
    {
        SetUID(uid);
    }

    bool IPlatFuncs.isLogined()
    {
        return isLogined();
    }

    void IPlatFuncs.SetPay(int goodID, int count, int amount, string goodName, string goodDesc)
    {
        SetPay(goodID, count, amount, goodName, goodDesc);
    }

    void IPlatFuncs.SetPayCallBack(Action<PlatConfig.PayResult> PayCallBack)
    {
        SetPayCallBack(PayCallBack);
    }

    void IPlatFuncs.SetLoginCallBack(Action<string> loginCallBack)
    {
        SetLoginCallBack(loginCallBack);
    }

    void IPlatFuncs.SetSwitchCallBack(Action<string> switchCallBack)
    {
        SetSwitchCallBack(switchCallBack);
    }

    void IPlatFuncs.SetResumeCallBack(Action resumeCallBack)
    {
        SetResumeCallBack(resumeCallBack);
    }

    void IPlatFuncs.SetQuitCallBack(Action quitCallBack)
    {
        SetQuitCallBack(quitCallBack);
    }

    void IPlatFuncs.ScheduleNotification(string delayMills, string notiID, string title, string message)
    {
        this.ScheduleNotification(delayMills, notiID, title, message);
    }

    void IPlatCallBack.QuitCallBack()
    {
        QuitCallBack();
    }

    void IPlatCallBack.ResumeCallBack()
    {
        ResumeCallBack();
    }
}
