/*
 * Loads the rune chest table, where each chest lists bonus ids with matching weights. Load clears
 * the static dic and arr, then has ConfFact deliver the text to OnLoaded. OnLoaded decrypts each
 * line, splits and unescapes the columns, builds the two integer lists, and stores the row before
 * calling ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RuneChestConfig
{
	/// <summary>
    /// 宝箱ID
    /// </summary>
	public int id;
	/// <summary>
    /// 注释
    /// </summary>
	public string desc;
	/// <summary>
    /// 符文等级（="（1*权重2+2*权重2）/（权重1+权重2）"）
    /// </summary>
	public int[] bonusIDs;
	/// <summary>
    /// 权重
    /// </summary>
	public int[] bonusWeights;


    public static Dictionary<int, RuneChestConfig> dic = new Dictionary<int, RuneChestConfig>();
    public static List<RuneChestConfig> arr = new List<RuneChestConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("RuneChestConfig.dk", OnLoaded);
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
                // The check reads the last column before escaped commas are restored, and it skips
                // the row if that column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            RuneChestConfig newData = new RuneChestConfig();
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
				newData.bonusIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.bonusIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[3] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[3].Split(',');
				}
				newData.bonusWeights = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					// A weight left empty, as in "70,,30", becomes 0.
					newData.bonusWeights[index]=Convert.ToInt32( words[index].Trim() );
				}
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        // Any exception is logged here, and ConfFact.OnConfLoaded is skipped.
	        Logger.LogException(ex);
        }
    }
}
