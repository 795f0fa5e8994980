/*
 * Loads the starting-player settings table into the static dic and arr. Load empties both and
 * passes OnLoaded to ConfFact.ReqConf as the callback for the table text. OnLoaded decrypts each
 * line, splits it into columns, builds one object per row, and stores it by id in dic and in file
 * order in arr. When every line succeeds it calls ConfFact.OnConfLoaded; on any failure it only
 * logs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerInitConfig
{
	/// <summary>
    /// 初始化ID
    /// </summary>
	public int id;
	/// <summary>
    /// 可用头像ID列表
    /// </summary>
	public int[] iconFigureIDs;
	/// <summary>
    /// 初始角色ID
    /// </summary>
	public int[] heroIDs;
	/// <summary>
    /// 体力上限
    /// </summary>
	public int spLimit;
	/// <summary>
    /// 竞技上限
    /// </summary>
	public int pvpLimit;
	/// <summary>
    /// 聊天上限
    /// </summary>
	public int chatLimit;
	/// <summary>
    /// 聊天代价
    /// </summary>
	public int chatCost;
	/// <summary>
    /// 聊天等级上限
    /// </summary>
	public int chatLvLimit;
	/// <summary>
    /// 符碎片
    /// </summary>
	public int runeFrag;
	/// <summary>
    /// 符能
    /// </summary>
	public int runePower;


    public static Dictionary<int, PlayerInitConfig> dic = new Dictionary<int, PlayerInitConfig>();
    public static List<PlayerInitConfig> arr = new List<PlayerInitConfig>();

    public static void Load()
    {
        dic.Clear();
        // Clearing first makes a repeated Load replace the table instead of appending to it.
        arr.Clear();
        ConfFact.ReqConf("PlayerInitConfig.dk", OnLoaded);
    }

    /// <summary>
    /// Rebuilds dic from arr. Every id in arr must be missing from dic first, because Add throws
    /// ArgumentException on a key already present, and OnLoaded has already filled dic.
    /// </summary>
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
                // Skips blank lines, such as the empty piece after a trailing newline.
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A row whose last column starts with "1" (so "1" or "10") is dropped before
                // anything is parsed.
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            PlayerInitConfig newData = new PlayerInitConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				// An empty column gives a zero-length array. An empty item, such as the middle of
				// "3,,7", leaves 0 in its slot.
				if(sps[3] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[3].Split(',');
				}
				newData.iconFigureIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.iconFigureIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[4] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[4].Split(',');
				}
				newData.heroIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.heroIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				// An empty column reads as 0. Text that is not an integer makes Convert.ToInt32
				// throw, which abandons the rest of the file but keeps the rows already added.
				newData.spLimit=Convert.ToInt32( sps[5]==string.Empty?"0":sps[5].Trim() );
				newData.pvpLimit=Convert.ToInt32( sps[6]==string.Empty?"0":sps[6].Trim() );
				newData.chatLimit=Convert.ToInt32( sps[7]==string.Empty?"0":sps[7].Trim() );
				newData.chatCost=Convert.ToInt32( sps[8]==string.Empty?"0":sps[8].Trim() );
				newData.chatLvLimit=Convert.ToInt32( sps[9]==string.Empty?"0":sps[9].Trim() );
				newData.runeFrag=Convert.ToInt32( sps[10]==string.Empty?"0":sps[10].Trim() );
				newData.runePower=Convert.ToInt32( sps[11]==string.Empty?"0":sps[11].Trim() );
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
