/// <summary>
/// Serializes one task definition: a long uid, then an int, a string and five more ints, all in
/// declaration order. Decode reads them back in the same sequence, so any new field must be added
/// at the same point in both methods.
/// </summary>
class ActTaskGMWrap : Wrapper
{
	public long uid;
	public int groupID;
	public string actDesc = string.Empty;
	public int actPoint;
	public int taskCondition;
	public int taskParam1;
	public int taskParam2;
	public int refUI;
	public ActTaskGMWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutInt (groupID);
		pack.PutString (actDesc);
		pack.PutInt (actPoint);
		pack.PutInt (taskCondition);
		pack.PutInt (taskParam1);
		pack.PutInt (taskParam2);
		pack.PutInt (refUI);
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		groupID = pack.GetInt ();
		actDesc = pack.GetString ();
		actPoint = pack.GetInt ();
		taskCondition = pack.GetInt ();
		taskParam1 = pack.GetInt ();
		taskParam2 = pack.GetInt ();
		refUI = pack.GetInt ();
	}
}
