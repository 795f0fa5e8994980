/// <summary>
/// Wire form of teamID, then a short count and that many HeroWrap records, each written inline by
/// HeroWrap.Encode; every element must be non-null, and Decode builds a new HeroWrap per slot.
/// </summary>
class TeamWrap : Wrapper
{
	public int teamID;
	public HeroWrap[] heros;
	public TeamWrap () {}

	public override void Encode(Packet pack){
		pack.PutInt (teamID);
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
		teamID = pack.GetInt ();
		int herosLength = pack.GetShort ();
		heros = new HeroWrap[herosLength];
		for (int i = 0; i < herosLength; i++) {
			HeroWrap tmp = new HeroWrap ();
			tmp.Decode (pack);
			heros [i] = tmp;
		}
	}
}
