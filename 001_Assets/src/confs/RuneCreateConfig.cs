/*
 * Loads the rune production table, where each row lists chest ids with matching weights and the
 * fragment and diamond costs. Load clears the static dic and arr and asks ConfFact to deliver the
 * text to OnLoaded. OnLoaded decrypts and parses each line, stores it, and finally calls
 * ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RuneCreateConfig
{
	/// <summary>
    /// ID
    /// </summary>
	public int id;
	/// <summary>
    /// 注释
    /// </summary>
	public string desc;
	/// <summary>
    /// 宝箱列表ID
    /// </summary>
	public int[] chestIDs;
	/// <summary>
    /// 权重
    /// </summary>
	public int[] chestWeights;
	/// <summary>
    /// 生产碎片消耗
    /// </summary>
	public int fragmentRequired;
	/// <summary>
    /// 生产钻石消耗
    /// </summary>
	public int diamondRequired;


    public static Dictionary<int, RuneCreateConfig> dic = new Dictionary<int, RuneCreateConfig>();
    public static List<RuneCreateConfig> arr = new List<RuneCreateConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("RuneCreateConfig.dk", OnLoaded);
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
                // A row is skipped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            RuneCreateConfig newData = new RuneCreateConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.desc=sps[1];
				if(sps[2] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[2].Split(',');
				}
				newData.chestIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.chestIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[3] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[3].Split(',');
				}
				newData.chestWeights = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.chestWeights[index]=Convert.ToInt32( words[index].Trim() );
				}
				// Empty cost columns read as 0. A non-integer value throws, and the catch ends the
				// load.
				newData.fragmentRequired=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				newData.diamondRequired=Convert.ToInt32( sps[5]==string.Empty?"0":sps[5].Trim() );
				// A repeated id throws, so the ids in the table must be unique.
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
