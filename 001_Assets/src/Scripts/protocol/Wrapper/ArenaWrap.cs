/// <summary>
/// Serializes one arena team summary: a uid, name, icon and five ints, followed by a short count
/// and the team's HeroWrap entries, each encoded by HeroWrap itself.
/// </summary>
class ArenaWrap : Wrapper
{
	public long uid;
	public string name = string.Empty;
	public string icon = string.Empty;
	public int level;
	public int rank;
	public int maxRank;
	public int win;
	public int total;
	public HeroWrap[] heros;
	public ArenaWrap () {}

	public override void Encode(Packet pack){
		pack.PutLong (uid);
		pack.PutString (name);
		pack.PutString (icon);
		pack.PutInt (level);
		pack.PutInt (rank);
		pack.PutInt (maxRank);
		pack.PutInt (win);
		pack.PutInt (total);
		if (heros == null) {
			pack.PutShort (0);
		} else {
			pack.PutShort ((short)heros.Length);
			for (int i = 0; i < heros.Length; i++) {
				heros [i].Encode (pack);
			}
		}
	}

	public override void Decode(Packet pack)
	{
		uid = pack.GetLong ();
		name = pack.GetString ();
		icon = pack.GetString ();
		level = pack.GetInt ();
		rank = pack.GetInt ();
		maxRank = pack.GetInt ();
		win = pack.GetInt ();
		total = pack.GetInt ();
		// A zero count leaves heros as an empty array rather than null. Each decoded hero reads
		// its own fields directly from the shared packet.
		int herosLength = pack.GetShort ();
		heros = new HeroWrap[herosLength];
		for (int i = 0; i < herosLength; i++) {
			HeroWrap tmp = new HeroWrap ();
			tmp.Decode (pack);
			heros [i] = tmp;
		}
	}
}
