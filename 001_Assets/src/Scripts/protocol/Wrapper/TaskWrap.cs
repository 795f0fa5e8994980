/// <summary>
/// Wire form of taskID and progress as ints and finished as a bool, in that order.
/// </summary>
class TaskWrap : Wrapper
{
	public int taskID;
	public int progress;
	public bool finished;
	public TaskWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (taskID);
		pack.PutInt (progress);
		pack.PutBool (finished);
	}

	public override void Decode(Packet pack)
	{
		taskID = pack.GetInt ();
		progress = pack.GetInt ();
		finished = pack.GetBool ();
	}
}
