/// <summary>
/// Wire form of one string, content, written and read with the packet's string calls.
/// </summary>
class NewsTickerMsgWrap : Wrapper
{
	public string content = string.Empty;
	public NewsTickerMsgWrap () {}

	public override void Encode(Packet pack){
		pack.PutString (content);
	}

	public override void Decode(Packet pack)
	{
		content = pack.GetString ();
	}
}
