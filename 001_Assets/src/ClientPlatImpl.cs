/*
 * Receives login and payment responses from named platforms through ClientPlatInterface and passes
 * each one to App.PlatMgr.platFuc. Each login callback turns its response into one string for
 * PlatLoginResp: a uid, a success flag written as "True" or "False", or for 360 an id and a token.
 */
using UnityEngine;
public class ClientPlatImpl : ClientPlatInterface
{
    #region Member functions
    public ClientPlatImpl()
    {
    }

    //360
    public void Login360Resp(string id, string token)
    {
        // The id and token are joined by a semicolon, so id "123" and token "abc" give "123;abc";
        // a null id throws before anything is sent.
        App.PlatMgr.platFuc.PlatLoginResp(id.ToString() + ";" + token);
    }
    //玩网
    public void LoginWanResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }
    //糖果
    public void LoginZQResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }
    //当游
    public void LoginDKResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }
    public void LoginWDResp(bool isSuccess)
    {
        App.PlatMgr.platFuc.PlatLoginResp(isSuccess.ToString());
    }

    public void LoginUCResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }
    //OPPO
    public void LoginOPPOResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }

    //Moli支付
    public void BuyGoodsMResp(string payID)
    {
        // This is the only callback that goes to Pay instead of PlatLoginResp.
        App.PlatMgr.platFuc.Pay(payID);
    }

    //当乐
    public void LoginDLResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }

    //91
    public void Login91Resp(bool isSuccess)
    {
        App.PlatMgr.platFuc.PlatLoginResp(isSuccess.ToString());
    }

    //卓易
    public void LoginAZResp(bool isSuccess)
    {
        App.PlatMgr.platFuc.PlatLoginResp(isSuccess.ToString());
    }

    //乐动
    public void LoginLDResp(bool isSuccess)
    {
        App.PlatMgr.platFuc.PlatLoginResp(isSuccess.ToString());
    }

    //易接小米
    public void LoginMiResp(bool isSuccess)
    {
        App.PlatMgr.platFuc.PlatLoginResp(isSuccess.ToString());
    }
    public void LoginKSResp(string uid)
    {
        App.PlatMgr.platFuc.PlatLoginResp(uid.ToString());
    }
    #endregion
}
