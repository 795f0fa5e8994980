/*
 * Loads the PVE group table from PVEGroupConfig.dk into a static dic by id and a static arr in
 * file order, one row per decrypted text line with ten positional columns. ConfFact.OnConfLoaded
 * runs only when every line parses. A bad number, a missing column or a repeated id throws, and
 * the exception is logged with the earlier rows kept.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PVEGroupConfig
{
	public int id;
	public string name;
	public int type;
	public int preGroupID;
	public int lvRequred;
	public string titleRes;
	public string background;
	public int[] pveIDs;
	public float[] pvePos;
	public int[] week;


    public static Dictionary<int, PVEGroupConfig> dic = new Dictionary<int, PVEGroupConfig>();
    public static List<PVEGroupConfig> arr = new List<PVEGroupConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("PVEGroupConfig.dk", OnLoaded);
    }

    public static void PostInitDic()
    {
        foreach (var conf in arr)
        {
            dic.Add(conf.id, conf);
        }
    }

    static void OnLoaded(string text)
    {
        try 
        {
            string line = null;
            string[] sps = null;
            string[] words = null;
            string[] lines = text.Split('\n');
            for (int i=0; i < lines.Length; ++i)
            {
                line = lines[i];
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A last column starting with "1" drops the row.
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            PVEGroupConfig newData = new PVEGroupConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.name=sps[1];
				newData.type=Convert.ToInt32( sps[2]==string.Empty?"0":sps[2].Trim() );
				newData.preGroupID=Convert.ToInt32( sps[3]==string.Empty?"0":sps[3].Trim() );
				newData.lvRequred=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				newData.titleRes=sps[5];
				newData.background=sps[6];
				if(sps[7] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[7].Split(',');
				}
				newData.pveIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.pveIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[8] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[8].Split(',');
				}
				newData.pvePos = new float[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.pvePos[index]=Convert.ToSingle( words[index].Trim(), System.Globalization.CultureInfo.InvariantCulture );
				}
				if(sps[9] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[9].Split(',');
				}
				newData.week = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.week[index]=Convert.ToInt32( words[index].Trim() );
				}
				// dic.Add throws on a repeated id before arr.Add, so that row lands in neither
				// collection.
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        Logger.LogException(ex);
        }
    }
}
