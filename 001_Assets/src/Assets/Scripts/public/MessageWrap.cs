/*
 * Serialises a message record as channelId, name, lv, icon, content and a long time, written and
 * read in the same order; the string fields start as string.Empty.
 */
using System.Text;
using System.Net.Sockets;

class MessageWrap : Wrapper{
	public int channelId;

	public string name= string.Empty;

	public int lv;

	public string icon= string.Empty;

	public string content= string.Empty;

	public long time;

	public MessageWrap (){

	}
	
	public override void Encode (Packet pack){
		pack.PutInt(channelId);
		pack.PutString(name);
		pack.PutInt(lv);
		pack.PutString(icon);
		pack.PutString(content);
		pack.PutLong(time);
	}

	public override void Decode (Packet pack){
		channelId= pack.GetInt();
		name=  pack.GetString();
		lv= pack.GetInt();
		icon=  pack.GetString();
		content=  pack.GetString();
		time= pack.GetLong();
	}
}
