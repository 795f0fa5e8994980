/// <summary>
/// Serializes an activity header of scalars and strings, then a short count of ActivityGradeWrap
/// entries. Each entry is encoded inline by its own Encode.
/// </summary>
class ActivityWrap : Wrapper
{
	public long uid;
	public string title = string.Empty;
	public string content = string.Empty;
	public string icon = string.Empty;
	public int hot;
	public int activityType;
	public int type;
	public long startTime;
	public long endTime;
	public bool enabled;
	public ActivityGradeWrap[] activityGrade;
	public ActivityWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutString (title);
		pack.PutString (content);
		pack.PutString (icon);
		pack.PutInt (hot);
		pack.PutInt (activityType);
		pack.PutInt (type);
		pack.PutLong (startTime);
		pack.PutLong (endTime);
		pack.PutBool (enabled);
		if (activityGrade == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)activityGrade.Length);
			for (int i = 0; i < activityGrade.Length; i++) {
				// Every element must be non-null. A null array is written as count zero, but a
				// null entry inside the array is dereferenced.
				activityGrade [i].Encode (pack);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		title = pack.GetString ();
		content = pack.GetString ();
		icon = pack.GetString ();
		hot = pack.GetInt ();
		activityType = pack.GetInt ();
		type = pack.GetInt ();
		startTime = pack.GetLong ();
		endTime = pack.GetLong ();
		enabled = pack.GetBool ();
		// Decode builds a new ActivityGradeWrap for each counted entry and lets it consume its own
		// fields. The grade layout therefore has to match exactly for the entries that follow to
		// line up.
		int activityGradeLength = pack.GetShort ();
		activityGrade = new ActivityGradeWrap[activityGradeLength];
		for (int i = 0; i < activityGradeLength; i++) {
			ActivityGradeWrap tmp = new ActivityGradeWrap ();
			tmp.Decode (pack);
			activityGrade [i] = tmp;
		}
	}
}
