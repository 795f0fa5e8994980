/// <summary>
/// Declares per-platform login replies plus BuyGoodsMResp; some carry a uid or token string, others
/// only a success flag.
/// </summary>
interface ClientPlatInterface
{

	void Login360Resp(string id, string token);

	void LoginWanResp(string uid);

	void LoginZQResp(string uid);

	void LoginDKResp(string uid);

	void LoginWDResp(bool isSuccess);

	void LoginUCResp(string uid);

	void LoginOPPOResp(string uid);

	/// <summary>
	/// This is the only non-login reply, and it carries a payment ID string.
	/// </summary>
	void BuyGoodsMResp(string payID);

	void LoginDLResp(string uid);

	void Login91Resp(bool isSuccess);

	void LoginAZResp(bool isSuccess);

	void LoginLDResp(bool isSuccess);

	void LoginMiResp(bool isSuccess);

	void LoginKSResp(string uid);
}
