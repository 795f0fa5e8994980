/*
 * Serialises one mail: uid, sender name, title, content and a time string, then four counted int
 * arrays of awards, then the opened flag. Encode and Decode follow the same field order; strings
 * go through PutString and GetString, and arrays through a short count followed by ints.
 */
using System.Text;
using System.Net.Sockets;

class MailWrap : Wrapper{
	public long uid;

	/// <summary>
	/// String fields start as string.Empty; Decode overwrites them with whatever GetString returns.
	/// </summary>
	public string fromName= string.Empty;

	public string title= string.Empty;

	public string content= string.Empty;

	public string sysTime= string.Empty;

	public int [] awardTypes;

	public int [] awardCounts;


	public int [] awardItems;

	public int [] awardItemCounts;


	public bool isOpened;

	public MailWrap (){

	}
	
	public override void Encode (Packet pack){
		
		pack.PutLong(uid);
		
		pack.PutString(fromName);
		
		pack.PutString(title);
		
		pack.PutString(content);
		
		pack.PutString(sysTime);
		
		// A null array is written as count 0 and comes back empty after Decode; for example
		// awardCounts = {100, 5} writes short 2, int 100, int 5.
		if(awardTypes == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardTypes.Length);
			for(int i71 = 0; i71 < awardTypes.Length; i71 ++){
				pack.PutInt(awardTypes[i71]);
			}
		}
		
		if(awardCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardCounts.Length);
			for(int i72 = 0; i72 < awardCounts.Length; i72 ++){
				pack.PutInt(awardCounts[i72]);
			}
		}
		
		if(awardItems == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardItems.Length);
			for(int i72 = 0; i72 < awardItems.Length; i72 ++){
				pack.PutInt(awardItems[i72]);
			}
		}
		
		if(awardItemCounts == null){
			pack.PutShort(0);
		}
		else{
			pack.PutShort((short)awardItemCounts.Length);
			for(int i72 = 0; i72 < awardItemCounts.Length; i72 ++){
				pack.PutInt(awardItemCounts[i72]);
			}
		}
		
		// isOpened follows the variable-length arrays, so it is only read correctly when every
		// count before it matches the elements written.
		pack.PutBool(isOpened);
	}

	public override void Decode (Packet pack){
		
		uid= pack.GetLong();
		
		fromName=  pack.GetString();
		
		title=  pack.GetString();
		
		content=  pack.GetString();
		
		sysTime=  pack.GetString();
		
		int size73= (int)pack.GetShort();
		awardTypes = new int[size73];
		for(int i74 = 0; i74 < size73; i74 ++){
			awardTypes[i74] = pack.GetInt();
		}
		
		int size75= (int)pack.GetShort();
		awardCounts = new int[size75];
		for(int i76 = 0; i76 < size75; i76 ++){
			awardCounts[i76] = pack.GetInt();
		}
		
		int size77= (int)pack.GetShort();
		awardItems = new int[size77];
		for(int i78 = 0; i78 < size77; i78 ++){
			awardItems[i78] = pack.GetInt();
		}
		
		int size79= (int)pack.GetShort();
		awardItemCounts = new int[size79];
		for(int i80 = 0; i80 < size79; i80 ++){
			awardItemCounts[i80] = pack.GetInt();
		}
		
		isOpened= pack.GetBool();
	}
}
