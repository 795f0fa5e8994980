/// <summary>
/// Declares one void login request per platform, taking that platform's session, token or user
/// strings, plus miLoinSeccess; every argument is a string.
/// </summary>
interface AppPlatInterface
{
	
	
    void login360(string code);
    void longinDuoku(string sessionID, string useID);
    
    void loginDjoy(string mid, string token, string plat);

    void loginUc(string sid);
    
    void loginOppo(string accessToken, string accessSecret);

    void miLoinSeccess(string session, string uid);

    void loginWd(string uid, string token);

    void loginWanwan(string token);

    void loginZq(string name, string token, string plat);

    /// <summary>
    /// Alone here, loginCalvaNix takes a user name, password and action rather than a token or
    /// session.
    /// </summary>
    void loginCalvaNix(string usename, string password, string action);

    void login91(string sessionId, string uin);

    void loginAz(string uid, string sid);

    void loginLedou(string sessionid, string openid, string game_id);

    void loginKs(string token, string uid, string appip);

}
