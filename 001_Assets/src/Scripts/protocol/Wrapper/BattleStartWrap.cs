/// <summary>
/// Holds a single BonusWrap and delegates both Encode and Decode to it; bonusWrap must be set
/// before encoding.
/// </summary>
class BattleStartWrap : Wrapper
{
	public BonusWrap bonusWrap;
	public BattleStartWrap () {}

	public override void Encode(Packet pack){
		bonusWrap.Encode (pack);
	}

	public override void Decode(Packet pack)
	{
		bonusWrap = new BonusWrap ();
		bonusWrap.Decode (pack);
	}
}
