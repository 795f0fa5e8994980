/// <summary>
/// Sends platform login credentials to the server: each method boxes its arguments, in parameter
/// order, into an object array and passes it to AppInvoker.CallServer with an integer from 5000 to
/// 5013. Every parameter is a string, and no method returns a value or keeps state.
/// </summary>
class AppPlatImpl : AppPlatInterface {

	// 360平台登录
	public void login360( string code)
	{
		object[] args = {code, };
		// 5000 opens a consecutive block, and each following method uses the next integer.
		AppInvoker.CallServer(5000, args);
	}

	// 多酷平台登录
	public void longinDuoku( string sessionID, string useID)
	{
		object[] args = {sessionID, useID, };
		AppInvoker.CallServer(5001, args);
	}

	// 当乐平台
	public void loginDjoy( string mid, string token, string plat)
	{
		object[] args = {mid, token, plat, };
		AppInvoker.CallServer(5002, args);
	}

	// UC平台
	public void loginUc( string sid)
	{
		object[] args = {sid, };
		AppInvoker.CallServer(5003, args);
	}

	// oppo平台
	public void loginOppo( string accessToken, string accessSecret)
	{
		object[] args = {accessToken, accessSecret, };
		AppInvoker.CallServer(5004, args);
	}

	// 小米登录成功
	public void miLoinSeccess( string session, string uid)
	{
		object[] args = {session, uid, };
		AppInvoker.CallServer(5005, args);
	}

	// 豌豆荚
	public void loginWd( string uid, string token)
	{
		object[] args = {uid, token, };
		AppInvoker.CallServer(5006, args);
	}

	// 玩玩
	public void loginWanwan( string token)
	{
		object[] args = {token, };
		AppInvoker.CallServer(5007, args);
	}

	// 中青宝平台
	public void loginZq( string name, string token, string plat)
	{
		object[] args = {name, token, plat, };
		AppInvoker.CallServer(5008, args);
	}

	// 中青台湾
	public void loginCalvaNix( string usename, string password, string action)
	{
		object[] args = {usename, password, action, };
		// Three strings go into the payload unchanged, in the order usename, password, action.
		AppInvoker.CallServer(5009, args);
	}

	// 91平台登录
	public void login91( string sessionId, string uin)
	{
		object[] args = {sessionId, uin, };
		AppInvoker.CallServer(5010, args);
	}

	// 安智平台登录
	public void loginAz( string uid, string sid)
	{
		object[] args = {uid, sid, };
		AppInvoker.CallServer(5011, args);
	}

	// 乐逗平台登录
	public void loginLedou( string sessionid, string openid, string game_id)
	{
		object[] args = {sessionid, openid, game_id, };
		// game_id is sent as the third string, after sessionid and openid.
		AppInvoker.CallServer(5012, args);
	}

	// 快用平台登录
	public void loginKs( string token, string uid, string appip)
	{
		object[] args = {token, uid, appip, };
		AppInvoker.CallServer(5013, args);
	}


}
