/// <summary>
/// Serializes one task state: three longs, then an int progress value and a finished flag, read
/// back in the same order.
/// </summary>
class ActTaskWrap : Wrapper
{
	public long uid;
	public long playerUID;
	public long actTaskUID;
	public int progress;
	public bool finished;
	public ActTaskWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutLong (playerUID);
		pack.PutLong (actTaskUID);
		pack.PutInt (progress);
		pack.PutBool (finished);
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		playerUID = pack.GetLong ();
		actTaskUID = pack.GetLong ();
		progress = pack.GetInt ();
		finished = pack.GetBool ();
	}
}
